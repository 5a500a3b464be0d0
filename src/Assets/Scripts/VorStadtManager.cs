/*
 * Handles the outskirts scene. Start swaps Standard shaders for Mobile/Diffuse below graphics
 * level 2 and, when kommtVonStadt is set, puts the player at stadtTorSpawn's position and
 * rotation. Beginning an interaction with an object named Tor loads Stadt, and one named Door
 * loads Haus.
 */
using UnityEngine;

public class VorStadtManager : MonoBehaviour, IStoryManager
{
    public static bool kommtVonStadt;
    // Wo der Spieler steht, wenn er aus der Stadt kommt
    public GameObject stadtTorSpawn;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
        if (kommtVonStadt)
        {
            // The static flag outlives scene loads, so it is cleared here and only the next
            // arrival uses the gate spawn.
            kommtVonStadt = false;
            GameObject spieler = GameObject.FindGameObjectWithTag("Spieler");
            spieler.transform.position = stadtTorSpawn.transform.position;
            spieler.transform.rotation = stadtTorSpawn.transform.rotation;
        }
    }

    public void HatInteragiert(GameObject g)
    {
    }

    public void InteraktionBegonnen(GameObject g)
    {
        if (g.name.Equals("Tor"))
        {
            gameObject.GetComponent<CameraLook>().LadeScene("Stadt");
        }
        else if (g.name.Equals("Door"))
        {
            gameObject.GetComponent<CameraLook>().LadeScene("Haus");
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
