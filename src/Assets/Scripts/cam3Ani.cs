/*
 * Checks this object's Animator every frame and fires a step on cut6 the first time its layer-0
 * state matches each of seven named states. A step either starts one of cut6's dialogue
 * coroutines, activates cut6.sohn, or calls CutsceneEnde. Each of fall1 to fall7 starts true and
 * is cleared when its step fires, so each step runs once.
 */
using UnityEngine;

public class cam3Ani : MonoBehaviour
{
    public Cutscene6 cut6;

    private Animator ani;

    private bool fall1 = true;
    private bool fall2 = true;
    private bool fall3 = true;
    private bool fall4 = true;
    private bool fall5 = true;
    private bool fall6 = true;
    private bool fall7 = true;

    // Start is called before the first frame update
    void Start()
    {
        ani = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (fall1)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani7"))
            {
                fall1 = false;
                // The coroutine is started on cut6, so it runs under cut6's MonoBehaviour rather
                // than this one.
                cut6.StartCoroutine(cut6.KingTalk1());
                // Returning after a step fires allows at most one step per frame, and the
                // remaining checks wait for the next Update.
                return;
            }
        }

        if (fall2)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani8"))
            {
                fall2 = false;
                cut6.StartCoroutine(cut6.KingTalk2());
                return;
            }
        }

        if (fall3)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani9"))
            {
                fall3 = false;
                cut6.sohn.SetActive(true);
                return;
            }
        }

        if (fall4)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani10"))
            {
                fall4 = false;
                cut6.StartCoroutine(cut6.SohnTalk1());
                return;
            }
        }

        if (fall5)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani11"))
            {
                fall5 = false;
                cut6.StartCoroutine(cut6.KingTalk3());
                return;
            }
        }

        if (fall6)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Ani12"))
            {
                fall6 = false;
                cut6.StartCoroutine(cut6.SohnTalk2());
                return;
            }
        }

        if (fall7)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("graveCam3Endbild"))
            {
                fall7 = false;
                cut6.CutsceneEnde();
            }
        }
    }
}
