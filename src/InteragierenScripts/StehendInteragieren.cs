/*
 * Makes a standing NPC, chest or door interactive. A green button child shows while the player is
 * near. An interaction loads the lines picked by zeilenIndices from the TextManager table for
 * rolle, plays a random talk animation and reports to the story manager on the player camera.
 * Lines are consumed front to back through GetCurrentText and ListeLeeren.
 */
using System.Collections.Generic;
using UnityEngine;

public class StehendInteragieren : MonoBehaviour, Interagieren
{
    private GameObject cam, spieler;
    public GameObject btn;
    private Animator ani;
    private List<string> currentTexte = new List<string>();
    public List<int> zeilenIndices;
    private bool canInteract;
    public bool zumSpielerDrehen;
    static private int anzahlTalkAnis = 3;
    private IStoryManager storymanager;
    public string rolle = "npc";

    private void Awake() 
    {
        cam = GameObject.FindGameObjectWithTag("Spielercam");
        spieler = GameObject.FindGameObjectWithTag("Spieler");
        btn = transform.Find("GreenButton").gameObject;
        btn.gameObject.SetActive(false);
        ani = gameObject.GetComponent<Animator>();
        storymanager = cam.GetComponent<IStoryManager>();

        // A chest whose PlayerPrefs value under its name is 1 is already open. Its collider is
        // turned off and talkModus stays nonzero, so canInteract stays false.
        if (gameObject.name.Contains("Kiste") && PlayerPrefs.GetInt(name) == 1){
            gameObject.GetComponent<BoxCollider>().enabled = false;
            ani.SetInteger("talkModus", 1); //-> Man kann trotzdem die Animation sehen...
        }
    }

    /// <summary>
    /// canInteract follows talkModus on every physics step and becomes true only after
    /// TalkAnimationEnde or ListeLeeren resets talkModus to 0.
    /// </summary>
    private void FixedUpdate()
    {
        //Animation
        canInteract = ani.GetInteger("talkModus") == 0;
        if (btn.active){
            btn.transform.LookAt(cam.transform);
        }
    }

    public void SpielerEnter() 
    {
        btn.gameObject.SetActive(true);
    }

    public void SpielerExit() 
    {
        btn.gameObject.SetActive(false);
        if (gameObject.name.Contains("Kiste") && PlayerPrefs.GetInt(name) == 1){
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void SpielerInteracts() 
    {
        if (canInteract){
            ListAufladen();
            if (zumSpielerDrehen){
                gameObject.transform.LookAt(new Vector3(
                                       spieler.gameObject.transform.position.x,
                                       gameObject.transform.position.y,
                                       spieler.gameObject.transform.position.z));
            }
            // Integer Random.Range excludes the upper bound, so the value is 100 to 399. Dividing
            // by 100 gives talk animation 1, 2 or 3.
            ani.SetInteger("talkModus", Random.Range(100, (anzahlTalkAnis + 1) * 100)/100);

            //*StoryManager:*
            //Interagiert:
            storymanager.InteraktionBegonnen(gameObject);
        }
    }

    public void InformStoryManager()
    {
        //Hat zuende interagiert:
        storymanager.HatInteragiert(gameObject);
    }

    public void ListAufladen()
    {
        // A rolle that matches no branch leaves the list empty.
        currentTexte.Clear();
        for (int i = 0; i < zeilenIndices.Count; i++)
        {
            if (rolle.Equals("npc")){
                currentTexte.Add(TextManager.statist[zeilenIndices[i]]);
            }else if (rolle.Equals("Vater")){
                currentTexte.Add(TextManager.vater[zeilenIndices[i]]);
            }else if (rolle.Equals("King")){
                currentTexte.Add(TextManager.king[zeilenIndices[i]]);
            }else if (rolle.Equals("Door")){
                currentTexte.Add(TextManager.door[zeilenIndices[i]]);
            }
        }
    }
    
    public void ListeLeeren()
    {
        // Only NPCs that do not turn to the player reset talkModus here; the others wait for
        // TalkAnimationEnde.
        if (zumSpielerDrehen == false)
        {
            ani.SetInteger("talkModus", 0);
        }
        currentTexte.RemoveAt(0);
    }

    public string GetCurrentText()
    {
        // Check ListeIstLeer first, because indexing an empty list throws.
        return currentTexte[0];
    }

    public bool ListeIstLeer()
    {
        return currentTexte.Count == 0;
    }

    public bool GetCanInteract()
    {
        return canInteract;
    }

    public void SetZeilenIndices(List<int> indices)
    {
        // Copied element by element, so the caller's list stays separate from this one.
        zeilenIndices.Clear();
        for (int i = 0; i < indices.Count; i++)
        {
            zeilenIndices.Add(indices[i]);
        }
    }

    public void TalkAnimationEnde()
    {
        ani.SetInteger("talkModus", 0);
    }
}
