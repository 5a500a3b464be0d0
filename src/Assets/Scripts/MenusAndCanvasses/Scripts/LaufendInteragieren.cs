using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Script fuer Aktoren
/// </summary>
public class LaufendInteragieren : MonoBehaviour, Interagieren {
    // Handles
    private GameObject cam;
    private GameObject spieler;
    // fuer UI
    private GameObject btn;
    // Animationen
    private Animator ani;
    // Mo'st very important! Der Index des zugehoerigen Textes im TextManager.cs
    public List<int> zeilenIndices;
    // Erfordet um Interaktionen zwischen Story-Ereignissen und Vollendung von Gespraechen zu ermoeglichen
    private bool canInteract;
    // Flag um, bei Gespraechen, den Aktor immer zum Spieler drehen zu lassen
    public bool zumSpielerDrehen;
    // Eine Verbindung zum Storymanager
    private IStoryManager storymanager;
    public GameObject[] reihenfolge;
    private GameObject currentMarker;
    private Vector3 markerPos;
    public int markerCounter;

    // Liste der Zeilen des Textmanagers, welche gerade angezeigt werden.
    private List<string> currentTexte = new List<string>();

    // Use this for initialization
    void Start()
    {
        // The marker target keeps the actor's own height, so LookAt turns it only around the
        // vertical axis.
        markerPos = new Vector3(0, gameObject.transform.position.y, 0);
        // markerCounter must be a valid index into reihenfolge when the scene starts.
        currentMarker = reihenfolge[markerCounter];
        cam = GameObject.FindGameObjectWithTag("Spielercam");
        spieler = GameObject.FindGameObjectWithTag("Spieler");
        btn = transform.Find("GreenButton").gameObject;
        btn.gameObject.SetActive(false);
        ani = gameObject.GetComponent<Animator>();
        storymanager = cam.GetComponent<IStoryManager>();
    }

   
    private void FixedUpdate()
    {
        // The actor walks its route and can interact only while talkModus is 0, meaning no talk
        // animation is playing.
        canInteract = ani.GetInteger("talkModus") == 0;

        if (canInteract)
        {
            markerPos.x = currentMarker.transform.position.x;
            markerPos.z = currentMarker.transform.position.z;
            gameObject.transform.LookAt(markerPos);
            CheckForCollision();
        }
        btn.transform.LookAt(cam.transform);
    }

    public void CheckForCollision()
    {
        Vector3 abstand = gameObject.transform.position - currentMarker.transform.position;
        abstand.y = 0;
        // Within 0.25 units on the ground plane, the actor moves to the next marker. The modulo
        // wraps the route back to the first marker.
        if (Vector3.Magnitude(abstand) < .25f)
        {
            markerCounter += 1;
            markerCounter = markerCounter%reihenfolge.Length;
            currentMarker = reihenfolge[markerCounter];
        }
    }
    

    /// <summary>
    /// Wird ausgefuehrt, wenn der Spieler den Aktor beruehrt
    /// </summary>
    public void SpielerEnter()
    {
        btn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Wird ausgefuehrt, wenn der Spieler den Akteur verlaesst.
    /// </summary>
    public void SpielerExit()
    {
        btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Aktiviert Animationen und Text, sobald der Spieler Knopf druckt
    /// </summary>
    public void SpielerInteracts()
    {
        if (canInteract)
        {
            ListAufladen();
            if (zumSpielerDrehen)
            {
                gameObject.transform.LookAt(new Vector3(spieler.gameObject.transform.position.x,
                    gameObject.transform.position.y, spieler.gameObject.transform.position.z));
            }
            // With anzahlTalkAnis 3 this is Range(100, 400) / 100, so talk mode 1, 2 or 3 is
            // chosen at random.
            ani.SetInteger("talkModus", Random.Range(100, (anzahlTalkAnis + 1)*100)/100);

        }
    }

    /// <summary>
    /// Wird aufgerufen, wenn der Aktor fertig geredet hat
    /// Sorgt dafuer dass die StoryEvents richtig registriert werden
    /// </summary>
    public void InformStoryManager()
    {
        storymanager.HatInteragiert(gameObject);
    }

    /// <summary>
    /// Laedt einen neuen Dialog ins Array currentText
    /// </summary>
    public void ListAufladen()
    {

        currentTexte.Clear();

        // Texte ins Array laden, welche durch den Index vorgegeben werden.
        for (int i = 0; i < zeilenIndices.Count; i++)
        {
            // Each index must be a valid index into TextManager.statist.
            currentTexte.Add(TextManager.statist[zeilenIndices[i]]);
        }
    }

    /// <summary>
    /// Wird aufgerufen, wenn ein Dialog vollendet wird um seinen Index zu entfernen.
    /// </summary>
    public void ListeLeeren()
    {
        // Actors that turn to the player keep their talk mode until the whole list is empty. The
        // others reset after every line.
        if (!zumSpielerDrehen)
        {
            ani.SetInteger("talkModus", 0);
        }
        // Removes the line just shown. This throws if the list is already empty.
        currentTexte.RemoveAt(0);
    }

    /// <summary>
    /// Liefert den Aktuellen Dialog.
    /// </summary>
    /// <returns></returns>
    public string GetCurrentText()
    {
        return currentTexte[0];
    }

    /// <summary>
    /// Ist true, wenn der Aktor nichts mehr zu sagen hat.
    /// </summary>
    /// <returns></returns>
    public bool ListeIstLeer()
    {
        bool ist = currentTexte.Count == 0;
        if (ist)
        {
            ani.SetInteger("talkModus", 0);
        }
        return ist;
    }

    /// <summary>
    /// Interface-Funktion 
    /// </summary>
    /// <returns></returns>
    public bool GetCanInteract()
    {
        return canInteract;
    }

    /// <summary>
    /// Wird im Storymanager verwendet, um den Index zu aendern.
    /// </summary>
    /// <param name="indices"></param>
    public void SetZeilenIndices(List<int> indices)
    {
        // The entries are copied into the existing list instead of replacing it, so the caller's
        // list is not shared.
        zeilenIndices.Clear();
        for (int i = 0; i < indices.Count; i++)
        {
            zeilenIndices.Add(indices[i]);
        }
    }

    public void TalkAnimationEnde()
    {
        
    }

    private static int anzahlTalkAnis = 3;
}
