/*
 * Runs a block-sliding puzzle room. Direction-named buttons forward a move to the BlockLogik on
 * their parent. CheckForFertig tests six target cells and, once all are filled, plays winAudio,
 * destroys the gate and stops block movement. Chests whose names contain "Kiste" give one key
 * each, remembered under the chest's name. The music position is shared with the other dungeon
 * rooms through DungeonManager.musikTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaetselManager : MonoBehaviour, IStoryManager
{

    public bool canMoveBlocks;
    public BlockLogik[] bloecke;
    public AudioSource winAudio, musik;
    public GameObject gitter;
    public Animator[] anis;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }
        canMoveBlocks = true;
        // This records the room and restores the music position carried over from the previous
        // room.
        DungeonManager.letzterRaum = "Puzzle";
        musik.time = DungeonManager.musikTime;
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
        
        //Bloeckeleiste
        if (g.name.Equals("Vorne") || g.name.Equals("Hinten") || g.name.Equals("Rechts") || g.name.Equals("Links"))
        {
            // The button's own name is the direction string, and the button must be a direct child
            // of its block.
            g.transform.parent.GetComponent<BlockLogik>().Bewege(g.name);
        }

        else if (g.name.Equals("Door"))
        {
            gameObject.GetComponent<CameraLook>().LadeScene("Korridor");
            // The music position is saved so the next room can resume from the same point.
            DungeonManager.musikTime = musik.time;
        }

        else if(g.name.Contains("Kiste") && PlayerPrefs.GetInt(g.name) == 0)
        {
            // The chest's name is its PlayerPrefs key, so each chest pays out once across
            // sessions.
            PlayerPrefs.SetInt(g.name, 1);
            PlayerPrefs.SetInt("keys", PlayerPrefs.GetInt("keys") + 1);
            g.GetComponent<AudioSource>().Play();
            // An empty dialogue list and a hidden button stop further interaction with an opened
            // chest.
            g.GetComponent<StehendInteragieren>().SetZeilenIndices(new List<int>() { });
            g.GetComponent<StehendInteragieren>().btn.SetActive(false);
        }
    }

    /// <summary>
    /// Any block may fill any of the six target cells; only occupancy counts. For example, blocks
    /// at (2,1), (1,2), (3,2), (2,3), (1,4) and (3,4) solve the puzzle in any assignment. The
    /// talkModus reset runs on every call, solved or not.
    /// </summary>
    public void CheckForFertig()
    {
        if (PosBelegt(2, 1) && PosBelegt(1, 2) && PosBelegt(3, 2) 
        && PosBelegt(2, 3) && PosBelegt(1, 4) && PosBelegt(3, 4))
        {
            winAudio.Play();
            Destroy(gitter);
            canMoveBlocks = false;
        }
        for(int i = 0; i < anis.Length; i++)
        {
            anis[i].SetInteger("talkModus", 0);
        }
    }

    public void WiederHerstellen()
    {
        for(int i = 0; i < bloecke.Length; i++)
        {
            bloecke[i].WiederHerstellen();
        }
    }

    /// <summary>
    /// This is a linear scan that returns at the first block on the cell; an empty bloecke array
    /// yields false.
    /// </summary>
    public bool PosBelegt(int x, int y)
    {
        for (int i = 0; i < bloecke.Length; i++)
        {
            if (x == bloecke[i].xKoord && y == bloecke[i].yKoord)
            {
                return true;
            }
        }
        return false;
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
