/*
 * Prepares the house scene. Low graphics settings switch Standard materials to the mobile shader.
 * cutscene1 plays only while "cutscene1Gezeigt" is 0; otherwise it is destroyed together with
 * spielerCutscene. Talking to Vater_A the first time sets "mitVaterGeredet", and the door loads
 * VorStadt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class HausManager : MonoBehaviour, IStoryManager
{
    public Cutscene1 cutscene1;
    public GameObject spielerCutscene;
    public GameObject vaterA;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
        // A missing key reads as 0, so the cutscene plays on a first run.
        if(PlayerPrefs.GetInt("cutscene1Gezeigt") == 0)
        {
            cutscene1.Starte();
        }
        else
        {
            Destroy(cutscene1.gameObject);
            Destroy(spielerCutscene);
        }

        // Each scene load rebuilds the father's list, so the first dialogue entry is removed again
        // on every load once he has been spoken to. The list must hold at least one entry, or
        // RemoveAt(0) throws.
        if(PlayerPrefs.GetInt("mitVaterGeredet") == 1)
        {
            vaterA.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(0);
        }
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
        if (g.name.Equals("Door"))
        {
            gameObject.GetComponent<CameraLook>().LadeScene("VorStadt");
        }
        else if(g.name.Equals("Vater_A") && PlayerPrefs.GetInt("mitVaterGeredet") == 0)
        {
            g.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(0);
            PlayerPrefs.SetInt("mitVaterGeredet", 1);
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
