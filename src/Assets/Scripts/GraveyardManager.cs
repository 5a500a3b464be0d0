/*
 * Runs a graveyard scene whose characters come in three sets, named Anfang, Mitte and Ende. Start
 * hides the Mitte and Ende sets and locks the player camera. Cutscene5Ende swaps the Anfang set
 * for the Mitte set and starts music2. Cutscene6Ende swaps in the Ende set, hands control back to
 * CameraLook, destroys cam3, fades the screen in and loops music3. Interacting with "ZumDungeon"
 * opens vollversionCan filled from TextManager.gui, and Beenden closes it and loads Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GraveyardManager : MonoBehaviour, IStoryManager
{
    public GameObject spielerChild1, spielerChild2, kingEnde, guardEnde, spielerMitte, kingMitte, guardMitte, spielerAnfang, kingAnfang, guardAnfang;
    public GameObject cam3;
    public RawImage fadeBild;
    public AudioClip music2, music3;
    private AudioSource audi;
    public GameObject vollversionCan;
    public TextMeshProUGUI text1, text2, text3, text4;

    void Awake()
    {
        // Both text tables are read here, in Awake, so TextManager.gui is filled before
        // InteraktionBegonnen indexes into it.
        TextManager.GuiEinlesen();
        TextManager.DialogeEinlesen();
        // A "Grafik" value of 0 or 1, or a missing key (read as 0), switches the scene's Standard
        // materials to the mobile shader.
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
        audi = gameObject.GetComponent<AudioSource>();

        // Only at quality level 0 does the opening clip loop; music2 keeps whatever loop setting
        // is left here.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            audi.loop = true;
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        // The camera stays locked through the cutscenes until Cutscene6Ende calls EnableKamera.
        gameObject.GetComponent<CameraLook>().DisableKamera();
        spielerChild1.gameObject.SetActive(false);
        spielerChild2.gameObject.SetActive(false);
        spielerMitte.gameObject.SetActive(false);
        kingEnde.gameObject.SetActive(false);
        kingMitte.gameObject.SetActive(false);
        guardEnde.gameObject.SetActive(false);
        guardMitte.gameObject.SetActive(false);
    }

    public void Cutscene5Ende()
    {
        kingAnfang.gameObject.SetActive(false);
        guardAnfang.gameObject.SetActive(false);
        spielerAnfang.gameObject.SetActive(false);
        // The whole Anfang set is hidden before the Mitte set appears, so the two sets are never
        // active together.
        guardMitte.gameObject.SetActive(true);
        spielerMitte.gameObject.SetActive(true);
        kingMitte.gameObject.SetActive(true);
        audi.Stop();
        audi.clip = music2;
        audi.Play();
    }

    public void Cutscene6Ende()
    {
        guardMitte.gameObject.SetActive(false);
        spielerMitte.gameObject.SetActive(false);
        kingMitte.gameObject.SetActive(false);
        spielerChild1.gameObject.SetActive(true);
        spielerChild2.gameObject.SetActive(true);
        kingEnde.gameObject.SetActive(true);
        guardEnde.gameObject.SetActive(true);
        gameObject.GetComponent<CameraLook>().EnableKamera();
        // The fade image is activated first, so it is visible before it fades to alpha 0 over 2
        // seconds.
        fadeBild.gameObject.SetActive(true);
        Destroy(cam3);
        fadeBild.CrossFadeAlpha(0, 2, false);
        audi.Stop();
        audi.clip = music3;
        // Looping is forced here, independent of the quality check in Awake.
        audi.loop = true;
        audi.Play();
    }



    // Update is called once per frame
    void Update()
    {
        
    }

    public void HatInteragiert(GameObject g)
    {
        
    }

    public void InteraktionBegonnen(GameObject g)
    {
        if (g.name.Equals("ZumDungeon"))
        {
            vollversionCan.SetActive(true);
            // Entries 25 to 28 of the GUI table fill the four panel texts.
            text1.text = TextManager.gui[25];
            text2.text = TextManager.gui[26];
            text3.text = TextManager.gui[27];
            text4.text = TextManager.gui[28];
        }
    }

    private void ChangeShader()
    {
        // Accessing Renderer.material gives each renderer its own material instance, so only that
        // renderer's shader changes.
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

    public void MehrErfahren()
    {
        Application.OpenURL("market://details?id=com.example.fullgame");
    }

    public void Beenden()
    {
        // The panel is hidden before the scene change through CameraLook.
        vollversionCan.SetActive(false);
        gameObject.GetComponent<CameraLook>().LadeScene("Menu");
    }
}
