/*
 * Drives scripted camera paths for three cutscenes with the legacy Animation component. Each
 * Starte method queues a chain of clips and clears unaktiv. Update then polls which clip is
 * playing and calls the matching cutscene step once. Polling stops after the last callback of a
 * chain and resumes only when another Starte method runs.
 */
using UnityEngine;

public class TurnierCamAni : MonoBehaviour {
    
    public Cutscene2 cut2;
    public Cutscene3 cut3;
    public Cutscene4 cut4;
    private Animation ani;

    /// <summary>
    /// While true, Update does nothing. Each Starte method sets it to false, and a chain's final
    /// callback sets it back to true.
    /// </summary>
    private bool unaktiv = true;

    /// <summary>
    /// One-shot guards, one per callback. The shown code only clears them, so each callback fires
    /// at most once in this component's lifetime.
    /// </summary>
    private bool fall1 = true;
    private bool fall2 = true;
    private bool fall3 = true;
    private bool fall4 = true;
    private bool fall5 = true;
    private bool fall6 = true;
    private bool fall7 = true;
    private bool fall8 = true;
    private bool fall9 = true;

    // Use this for initialization
    void Start () {
	}

    void Awake()
    {
        ani = GetComponent<Animation>();
    }

    public void Starte2()
    {
        // PlayNow stops whatever is playing and starts cam1 at once; the remaining clips play in
        // order after it.
        ani.PlayQueued("cam1", QueueMode.PlayNow);
        ani.PlayQueued("cam2");
        ani.PlayQueued("cam3");
        ani.PlayQueued("cam4");
        ani.PlayQueued("cam5");
        ani.PlayQueued("cam6");
        ani.PlayQueued("cam7");
        ani.PlayQueued("cam8");
        ani.PlayQueued("cam9");
        ani.PlayQueued("cam10");
        ani.PlayQueued("cam11");
        unaktiv = false;
    }

    public void Starte3()
    {
        // cam10 also belongs to the Starte2 chain, so whichever chain plays it first, while fall6
        // is still true, triggers cut2.Talk6.
        ani.PlayQueued("cam10", QueueMode.PlayNow);
        ani.PlayQueued("cam12");
        unaktiv = false;
    }

    public void Starte4()
    {
        ani.PlayQueued("cam13", QueueMode.PlayNow);
        ani.PlayQueued("cam14");
        unaktiv = false;
    }

    // Update is called once per frame
    void Update () {
        if (unaktiv)
        {
            return;
        }
        // Because the checks form an else-if chain, at most one callback fires per frame, tested
        // in clip order.
        if (ani.IsPlaying("cam5") && fall1)
        {
            fall1 = false;
            cut2.KingStartTalk();
        } else if (ani.IsPlaying("cam6") && fall2)
        {
            fall2 = false;
            cut2.Talk2();
        } else if (ani.IsPlaying("cam7") && fall3)
        {
            fall3 = false;
            cut2.Talk3();
        } else if (ani.IsPlaying("cam8") && fall4)
        {
            fall4 = false;
            cut2.Talk4();
        } else if (ani.IsPlaying("cam9") && fall5)
        {
            fall5 = false;
            cut2.Talk5();
        } else if (ani.IsPlaying("cam10") && fall6)
        {
            fall6 = false;
            cut2.Talk6();
        } else if (ani.IsPlaying("cam11") && fall7)
        {
            fall7 = false;
            cut2.WeibTeil();
            unaktiv = true;
        } else if (ani.IsPlaying("cam12") && fall8)
        {
            fall8 = false;
            cut3.RitterSpawn();
            unaktiv = true;
        }else if (ani.IsPlaying("cam14") && fall9)
        {
            fall9 = false;
            cut4.SkeletSpawn();
            unaktiv = true;
        }

        }
}
