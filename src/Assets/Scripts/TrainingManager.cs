/*
 * Runs a father-led tutorial as a chain of steps. Each time a conversation with "Vater" ends,
 * HatInteragiert arms the earliest step not yet started: walking, striking, rolling, blocking, the
 * fight, the uncle talk, then the ending. FixedUpdate watches the player's Animator or CharAni for
 * the armed action, marks it done, gives the father his next dialogue indices and forces the next
 * talk after a short delay. Ending that talk arms the following step. Talks with VaterKampf and
 * Onkel_Npc drive the uncle's arrival, and the ending fades out and loads Haus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class TrainingManager : MonoBehaviour, IStoryManager
{
    public StehendInteragieren vater;
    private Animator spielerAni;
    private CharAni spieler;
    private CameraLook spielercam;
    public RawImage fadeBild;
    public GameObject laufOnkel, cam2, cam3, vaterKampf, onkel, vaterBlocken;

    /// <summary>
    /// Each Check flag is set when its instruction talk ends, and each Fertig flag when the action
    /// is seen. Fertig keeps a step from completing twice.
    /// </summary>
    private bool kameraFertig, kameraCheck, laufenFertig, laufenCheck, schlagenFertig, schlagenCheck, rollenFertig, rollenCheck, blockenFertig, blockenCheck, kampf, onkelTalk, ende;


    void Awake()
    {
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }


        spielercam = gameObject.GetComponent<CameraLook>();
        // Awake needs an object tagged "Spieler" carrying CharAni and Animator; otherwise the
        // later lookups fail.
        spieler = GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>();
        spielerAni = spieler.gameObject.GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        // Player movement is blocked before the 2-second fade-in, and the forced talk afterwards
        // starts the chain.
        spieler.laufSperre = true;
        fadeBild.gameObject.SetActive(true);
        fadeBild.CrossFadeAlpha(0, 2, false);
        yield return new WaitForSeconds(2);
        spieler.ForceTalk(vater.gameObject);
    }


    // Update is called once per frame
    void Update() { }

    void FixedUpdate()
    {
        // Because of the else-if chain, each physics tick tests only the earliest step that has
        // been armed but not completed.
        if (laufenCheck && !laufenFertig)
        {
            // Any positive "Laufen" value counts as walking, while the roll step below needs
            // exactly 3.
            if (spielerAni.GetInteger("Laufen") > 0)
            {
                laufenFertig = true;
                vater.zeilenIndices.Clear();
                vater.zeilenIndices.Add(27);
                StartCoroutine(StarteSchlagen());
            }
        }
        else if (schlagenCheck && !schlagenFertig)
        {
            // The striking step counts as done as soon as the Animator's "armed" flag is true.
            if (spielerAni.GetBool("armed"))
            {
                schlagenFertig = true;
                vater.zeilenIndices.Clear();
                vater.zeilenIndices.Add(44);
                StartCoroutine(StarteRollen());
            }
        }
        else if (rollenCheck && !rollenFertig)
        {
            if (spielerAni.GetInteger("Laufen") == 3)
            {
                rollenFertig = true;
                vater.zeilenIndices.Clear();
                vater.zeilenIndices.Add(28);
                vater.zeilenIndices.Add(29);
                vater.zeilenIndices.Add(25);
                StartCoroutine(StarteBlocken());
            }
        }
        else if (blockenCheck && !blockenFertig)
        {
            if (spielerAni.gameObject.GetComponent<CharAni>().isBlocking)
            {
                blockenFertig = true;
                vater.zeilenIndices.Clear();
                vater.zeilenIndices.Add(30);
                vater.zeilenIndices.Add(31);
                StartCoroutine(TrainingEnde());
            }
        }
    }

    public void HatInteragiert(GameObject g)
    {
        if (g.name.Equals("Vater"))
        {
            // Every step that completes forces a talk with vater, so each end of that talk lands
            // here and arms exactly one more flag in this order.
            if (!laufenCheck)
            {
                laufenCheck = true;
            }
            else if (!schlagenCheck)
            {
                schlagenCheck = true;
            }
            else if (!rollenCheck)
            {
                rollenCheck = true;
                // The roll step gets a timer that completes it after 15 seconds if no roll has
                // been seen.
                StartCoroutine(RollenKuller());
            }
            else if (!blockenCheck)
            {
                blockenCheck = true;
                StartCoroutine(SpawnBlocken());
            }
            else if (!kampf)
            {
                kampf = true;
                StartCoroutine(StarteKampf());
            }
            else if (!onkelTalk)
            {
                onkelTalk = true;
                StartCoroutine(TalkOnkel());
            }
            else if (!ende)
            {
                ende = true;
                StartCoroutine(Ende());
            }
        }
        else if (g.name.Equals("VaterKampf"))
        {
            StartCoroutine(SpawnOnkel());
        }
        else if (g.name.Equals("Onkel_Npc"))
        {
            StartCoroutine(TalkVater());
        }
    }

    /// <summary>
    /// This fallback runs the same completion as FixedUpdate. Checking rollenFertig first keeps
    /// StarteBlocken from starting twice when the roll is seen before the timer ends.
    /// </summary>
    IEnumerator RollenKuller()
    {
        yield return new WaitForSeconds(15);
        if (!rollenFertig)
        {
            rollenFertig = true;
            vater.zeilenIndices.Clear();
            vater.zeilenIndices.Add(28);
            vater.zeilenIndices.Add(29);
            vater.zeilenIndices.Add(25);
            StartCoroutine(StarteBlocken());
        }
    }

    public void InteraktionBegonnen(GameObject g)
    {
        
    }

    IEnumerator StarteLaufen()
    {
        yield return new WaitForSeconds(1);
        spieler.ForceTalk(vater.gameObject);
    }

    IEnumerator StarteSchlagen()
    {
        yield return new WaitForSeconds(2);
        spieler.ForceTalk(vater.gameObject);
    }

    IEnumerator StarteRollen()
    {
        yield return new WaitForSeconds(4);
        spieler.ForceTalk(vater.gameObject);
    }

    IEnumerator StarteBlocken()
    {
        yield return new WaitForSeconds(2);
        spieler.ForceTalk(vater.gameObject);
    }

    IEnumerator SpawnBlocken()
    {
        yield return new WaitForSeconds(1);
        // This is the same pose that StarteKampf sets, so blocking and the fight start from one
        // spot.
        spieler.gameObject.transform.position = new Vector3(78.311f, 0f, -68.331f);
        spieler.gameObject.transform.rotation = Quaternion.Euler(0, -297.968f, 0);
        vaterBlocken.gameObject.SetActive(true);
    }

    IEnumerator TrainingEnde()
    {
        yield return new WaitForSeconds(3);
        vaterBlocken.gameObject.SetActive(false);
        // The disabled blocking opponent is removed from the player before the player turns toward
        // vater for the next talk.
        spieler.RemoveGegner(vaterBlocken.GetComponent<Gegner>());
        spieler.gameObject.transform.LookAt(vater.transform);
        spieler.ForceTalk(vater.gameObject);
    }

    /// <summary>
    /// This fades to black over 1 second, then swaps vater for vaterKampf, places the player and
    /// sets the camera angles. SetzeCam applies those angles before the fade-in, which runs on
    /// without a wait.
    /// </summary>
    IEnumerator StarteKampf()
    {
        fadeBild.CrossFadeAlpha(1, 1, false);
        yield return new WaitForSeconds(1);
        vater.gameObject.SetActive(false);
        vaterKampf.gameObject.SetActive(true);
        spieler.gameObject.transform.position = new Vector3(78.311f, 0f, -68.331f);
        spieler.gameObject.transform.rotation = Quaternion.Euler(0, -297.968f, 0);
        spielercam.theta = 1.442121f;
        spielercam.phi = -3.217413f;
        spielercam.SetzeCam();

        fadeBild.CrossFadeAlpha(0, 1, false);
    }
    /// <summary>
    /// About 8.5 seconds in total: a pause, a fade to black, then cam2 shows laufOnkel for 3
    /// seconds. After another fade, cam3 shows vater and onkel while the player's Camera component
    /// stays off, the weapon is put away and dialogue 32 is queued. The talk is forced 2 seconds
    /// after the fade-in.
    /// </summary>
    IEnumerator SpawnOnkel()
    {
        yield return new WaitForSeconds(1);
        fadeBild.CrossFadeAlpha(1, 1, false);
        yield return new WaitForSeconds(1);
        cam2.gameObject.SetActive(true);
        spielercam.DisableKamera();
        laufOnkel.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        fadeBild.CrossFadeAlpha(0, 1, false);
        yield return new WaitForSeconds(3);
        fadeBild.CrossFadeAlpha(1, 1, false);
        yield return new WaitForSeconds(1);
        laufOnkel.gameObject.SetActive(false);
        spielercam.EnableKamera();
        spielercam.gameObject.GetComponent<Camera>().enabled = false;
        cam3.gameObject.SetActive(true);
        vater.gameObject.SetActive(true);
        onkel.gameObject.SetActive(true);
        vater.zeilenIndices.Clear();
        vater.zeilenIndices.Add(32);
        spieler.WaffeEinstecken();
        spieler.gameObject.transform.position = new Vector3(76.29f, 0f, -66.75f);
        spieler.gameObject.transform.rotation = Quaternion.Euler(0, -363.272f, 0);
        fadeBild.CrossFadeAlpha(0, 1, false);
        yield return new WaitForSeconds(2);
        spieler.ForceTalk(vater.gameObject);
    }

    /// <summary>
    /// The uncle talk is forced before vater's next lines are queued, so ending it through
    /// TalkVater plays indices 38 to 42. Ending that talk arms the final step.
    /// </summary>
    IEnumerator TalkOnkel()
    {
        yield return new WaitForSeconds(0.5f);
        spieler.ForceTalk(onkel);
        vater.zeilenIndices.Clear();
        vater.zeilenIndices.Add(38);
        vater.zeilenIndices.Add(39);
        vater.zeilenIndices.Add(40);
        vater.zeilenIndices.Add(41);
        vater.zeilenIndices.Add(42);
    }

    IEnumerator TalkVater()
    {
        yield return new WaitForSeconds(0.5f);
        spieler.ForceTalk(vater.gameObject);
    }

    IEnumerator Ende()
    {
        // Haus is stored as the start scene before the fade, so it is already set when the scene
        // loads.
        PlayerPrefs.SetString("startScene", "Haus");
        yield return new WaitForSeconds(0.5f);
        fadeBild.CrossFadeAlpha(2, 1, false);
        yield return new WaitForSeconds(2);
        spielercam.LadeScene("Haus");
    }

    private void ChangeShader()
    {
        // This is the same Standard-to-mobile shader swap the other scene managers use, run in
        // Awake.
        Shader diffShader = Shader.Find("Mobile/Diffuse");
        Renderer[] rends = GameObject.FindObjectsOfType<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            if (rends[i].material.shader.name.Equals("Standard"))
            {
                rends[i].material.shader = diffShader;
            }
        }
    }
}
