/*
 * Drives the tournament. Start plays cutscene2, whose end activates the round 1 fighters;
 * cutscene3's end activates round 2. Each HatInteragiert call removes one fighter from the current
 * list, and when it empties, cutscene3 follows round 1 and cutscene4 follows round 2. Interacting
 * with cutscene4's guardSkeleton stores Graveyard as startScene and loads it. Below graphics level
 * 2, Awake switches Standard shaders to Mobile/Diffuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurnierManager : MonoBehaviour, IStoryManager
{
    public Cutscene2 cutscene2;
    public Cutscene3 cutscene3;
    public Cutscene4 cutscene4;
    // Die Kaempfer der ersten und der zweiten Runde
    public GameObject[] runde1, runde2;
    public AudioClip kampflied;
    private List<GameObject> kaempfer = new List<GameObject>();
    private int runde;

    void Awake()
    {
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        cutscene2.Starte();
    }

    public void Cutscene2Ende()
    {
        RundeStarten(runde1);
    }

    public void Cutscene3Ende()
    {
        RundeStarten(runde2);
    }

    private void RundeStarten(GameObject[] neueKaempfer)
    {
        runde++;
        kaempfer = new List<GameObject>(neueKaempfer);
        for (int i = 0; i < neueKaempfer.Length; i++)
        {
            neueKaempfer[i].SetActive(true);
        }
    }

    public void WechselKampflied()
    {
        AudioSource audi = gameObject.GetComponent<AudioSource>();
        audi.Stop();
        audi.clip = kampflied;
        audi.Play();
    }

    public void HatInteragiert(GameObject g)
    {
        if (g == cutscene4.guardSkeleton)
        {
            PlayerPrefs.SetString("startScene", "Graveyard");
            gameObject.GetComponent<CameraLook>().LadeScene("Graveyard");
        }
        else if (kaempfer.Remove(g) && kaempfer.Count == 0)
        {
            if (runde == 1)
            {
                cutscene3.Starte();
            }
            else
            {
                cutscene4.Starte();
            }
        }
    }

    public void InteraktionBegonnen(GameObject g)
    {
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
