using UnityEngine;

public class StartCamGraveyard : MonoBehaviour
{
    public Cutscene5 cut5;
    private Animation ani;
    /// <summary>
    /// sperre stays true until Start has chosen and played a clip, so Update cannot see a finished
    /// animation early.
    /// </summary>
    private bool sperre = true;

    // Start is called before the first frame update
    void Start()
    {
        ani = gameObject.GetComponent<Animation>();

        if (QualitySettings.GetQualityLevel() > 0) { ani.Play("graveyardCam"); }
        else { ani.Play("graveyardCamLow"); }
        sperre = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!sperre)
        {
            // Starte is called once, when the camera clip stops playing.
            if (!ani.isPlaying)
            {
                sperre = true;
                cut5.Starte();
            }
        }
    }
}
