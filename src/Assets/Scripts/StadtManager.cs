/*
 * Handles the town scene and a first-run frame-rate benchmark. The "benchmark" pref tracks the
 * steps: 0 runs a pass with the mobile shader, 1 runs a pass with unchanged shaders, and 2 means
 * finished. While a pass runs, Update counts frames, and Warte turns the count into an average
 * after 10 seconds and writes "Grafik" as 0, 1 or 2. Outside the benchmark, registering with
 * Turniereintrager sets zumTurnier, which changes the registrar's dialogue and sends the gate to
 * Turnier instead of VorStadt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

//Ein Manager besitzt eine HatInteragiert Methode, die aufgerufen wird
//wenn etwas mit ihm passiert
public class StadtManager : MonoBehaviour, IStoryManager
{
    public bool zumTurnier;
    /// <summary>
    /// Frames are counted only while starteBenchmark is true; Warte overwrites the count with the
    /// per-second average.
    /// </summary>
    int frames;
    private bool starteBenchmark;
    public GameObject benchCam, objects1, objects2, objects3;
    public StehendInteragieren anmelder;
    public RawImage fadeBild, fadeBild2;
    public TextMeshProUGUI text1, text2, text3;

    void Awake()
    {
        frames = 0;
        zumTurnier = PlayerPrefs.GetInt("zumTurnier") == 1;
        // Both 0 (including a missing key) and 1 start a benchmark pass.
        starteBenchmark = PlayerPrefs.GetInt("benchmark") < 2;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (zumTurnier)
        {
            // The same dialogue list is set by HatInteragiert at registration, so a saved
            // registration restores it on load.
            anmelder.SetZeilenIndices( new List<int>() { 47 });
        }
        if (starteBenchmark)
        {
            // During a pass the scene audio is off, benchCam shows the view and player camera
            // control is locked.
            gameObject.GetComponent<AudioSource>().enabled = false;
            benchCam.gameObject.SetActive(true);
            // The first pass always measures the mobile shader, and the second measures the
            // shaders as loaded. In the second pass the low-graphics switch below is skipped.
            if (PlayerPrefs.GetInt("benchmark") == 0)
            {
                ChangeShader();
                text1.text = TextManager.gui[19];
            }
            else
            {
                text1.text = TextManager.gui[20];
            }
            text2.text = TextManager.gui[21];
            gameObject.GetComponent<CameraLook>().DisableKamera();
            StartCoroutine(Warte());
        }
        else if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
    }

    IEnumerator Warte()
    {
        // The wait uses scaled time, and Update keeps counting frames until starteBenchmark is
        // cleared on the next line.
        yield return new WaitForSeconds(10);
        starteBenchmark = false;
        // The count becomes an average frame rate. For example, 250 frames gives 25, while 194
        // frames gives 19.4, which rounds to 19 and falls below the threshold.
        frames = Mathf.RoundToInt(frames / 10f);
        if (PlayerPrefs.GetInt("benchmark") == 0)
        {
            // Falling below 20 even with the mobile shader sets minimal graphics and quality level
            // 0. It also marks the benchmark finished, so no second pass runs.
            if(frames < 20)
            {
                //1. Graphikeinstellung ist zu schlecht, -> Minimalgraphik 
                PlayerPrefs.SetInt("Grafik", 0);
                QualitySettings.SetQualityLevel(0);
                PlayerPrefs.SetInt("benchmark", 2);
                fadeBild.gameObject.SetActive(true);
                // Alpha is first set to 0 instantly, so the fade to black over 2 seconds starts
                // from transparent.
                fadeBild.CrossFadeAlpha(0, 0, false);
                fadeBild.CrossFadeAlpha(1, 2, false);
                yield return new WaitForSeconds(2);
                fadeBild2.gameObject.SetActive(true);
                // Behind the second overlay, the benchmark objects are hidden and the result text
                // from GUI entry 22 is shown. The overlay then fades out, holds for 5 seconds and
                // fades back in before the start scene loads.
                objects1.gameObject.SetActive(false);
                objects2.gameObject.SetActive(false);
                objects3.gameObject.SetActive(false);
                text3.gameObject.SetActive(true);
                text3.text = TextManager.gui[22];
                yield return new WaitForSeconds(0.5f);
                fadeBild2.CrossFadeAlpha(0, 1, false);
                yield return new WaitForSeconds(5);
                fadeBild2.CrossFadeAlpha(1, 1, false);
                yield return new WaitForSeconds(2.5f);
                PlayerPrefs.SetString("startScene", MenuManager.AnfangsScene);
                gameObject.GetComponent<CameraLook>().LadeScene(MenuManager.AnfangsScene);
            }
            else
            {
                // Passing the first pass reloads Stadt, so the second pass measures a fresh scene
                // with Standard shaders.
                PlayerPrefs.SetInt("benchmark", 1);
                gameObject.GetComponent<CameraLook>().LadeScene("Stadt");
            }
        }
        else if (PlayerPrefs.GetInt("benchmark") == 1)
        {
            // The step is marked finished before Grafik is chosen, so the benchmark never reruns.
            PlayerPrefs.SetInt("benchmark", 2);

            if (frames < 20)
            {
                //2. Graphikeinstellung ist zu schlecht fuer High -> Mittel
                PlayerPrefs.SetInt("Grafik", 1);
            }
            else
            {
                //2. Graphikeinstellung ist gut genug fuer High
                PlayerPrefs.SetInt("Grafik", 2);
            }
            fadeBild.gameObject.SetActive(true);
            fadeBild.CrossFadeAlpha(0, 0, false);
            fadeBild.CrossFadeAlpha(1, 2, false);
            yield return new WaitForSeconds(2);
            fadeBild2.gameObject.SetActive(true);
            objects1.gameObject.SetActive(false);
            objects2.gameObject.SetActive(false);
            objects3.gameObject.SetActive(false);
            text3.gameObject.SetActive(true);
            text3.text = TextManager.gui[22];
            yield return new WaitForSeconds(0.5f);
            fadeBild2.CrossFadeAlpha(0, 1, false);
            yield return new WaitForSeconds(5);
            fadeBild2.CrossFadeAlpha(1, 1, false);
            yield return new WaitForSeconds(2.5f);
            PlayerPrefs.SetString("startScene", MenuManager.AnfangsScene);
            gameObject.GetComponent<CameraLook>().LadeScene(MenuManager.AnfangsScene);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Update adds to the frame count only while a pass runs.
        if (starteBenchmark)
        {
            frames++;
        }
    }


    public void HatInteragiert(GameObject g)
    {
        // Registration runs only once. It also stores "Stadt" as the start scene, so a reload
        // returns here with the registration intact.
        if (g.name.Equals("Turniereintrager") && !zumTurnier)
        {
            zumTurnier = true;
            PlayerPrefs.SetInt("zumTurnier", 1);
            PlayerPrefs.SetString("startScene", "Stadt");
            g.GetComponent<Interagieren>().SetZeilenIndices(new List<int>() { 47 });
        }
    }

    public void InteraktionBegonnen(GameObject g)
    {
        if (g.name.Equals("Turniereintrager"))
        {
            g.GetComponent<AudioSource>().Play();
        }
        else if(g.name.Equals("Tor"))
        {
            // Leaving by the gate stores Turnier as the start scene only after registration.
            // Otherwise it sets the static kommtVonStadt flag before loading VorStadt.
            if (zumTurnier)
            {
                PlayerPrefs.SetString("startScene", "Turnier");
                gameObject.GetComponent<CameraLook>().LadeScene("Turnier");
            }
            else
            {
                VorStadtManager.kommtVonStadt = true;
                gameObject.GetComponent<CameraLook>().LadeScene("VorStadt");
            }
            
        }
    }

    private void ChangeShader()
    {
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
