/*
 * Controls one melee enemy against the player's CharAni. FixedUpdate turns it toward the player,
 * registers it between 3 and 10 units, and inside 3 units strafes and runs a random attack timer.
 * Once the timer sets starteAngriff, the enemy walks in and swings within 1 unit. Animator state
 * behaviours call SchlagAnfang, ColOn, SchlagEnde and, after death, SpawnHerz, so the weapon
 * collider and the green button follow the swing. Player weapon hits arrive through
 * OnTriggerEnter, may be blocked by chance via StartBlock, and lower leben until the enemy dies
 * and unregisters.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Status- und Aktionsscript fuer einen einzelnen Gegner.
/// </summary>
public class Gegner : MonoBehaviour {

    // Allgemeine Variablen
    public int leben;
    /// <summary>
    /// Percent chance that StartBlock raises a block: 0 never blocks, and 100 always blocks within
    /// range.
    /// </summary>
    public int blockWahrscheinlichkeit = 10;
    
    // Erforderliche Nutzlose Sperren
    private bool tot;

    // Variablen die benoetigt werden, bis der Spieler das Script kennt.
    private CharAni spieler;
    private Animator ani;
    /// <summary>
    /// Set on a hit and cleared only through SperreEntfernen, so one hit animation counts once,
    /// however many trigger contacts occur.
    /// </summary>
    private bool getroffenSperre;
    /// <summary>
    /// Set through VonSpielerGeaddet; cleared on death or when the player moves beyond 10 units.
    /// </summary>
    private bool geaddet;
    private bool rechts;
    public bool isBlocking;

    // Fuer Waffentreffer
    public bool geradeGetroffen;

    private GameObject btn;

    // Fuer Hit-Timer

    private bool starteAngriff;
    /// <summary>
    /// True while an attack timer or swing is in progress, which stops FixedUpdate from starting
    /// another AngriffTimer.
    /// </summary>
    private bool timerSperre;
    private bool strafeSperre;

    private int hitIntervall = 5;

    public BoxCollider waffeCol;

    // Zum finden zum Spieler
    private GameObject cam;

    // Fuer das Herz
    public GameObject herz;
    public GameObject mitte;

    private AudioSource audi;

    public AudioClip[] clips;

    public bool buttonOn;

    // Use this for initialization
    void Start()
    {
        cam = GameObject.FindGameObjectWithTag("Spielercam");
        spieler = GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>();
        // Destroy only takes effect at the end of the frame, so this loop still visits every
        // child.
        foreach (Transform child in transform)
        {
            if (!child.gameObject.active)
            {
                Destroy(child.gameObject);
            }
        }
        ani = gameObject.GetComponent<Animator>();
        // Requires a child named GreenButton, which stays hidden until an attack begins.
        btn = transform.Find("GreenButton").gameObject;
        btn.gameObject.SetActive(false);
        buttonOn = false;
        waffeCol.enabled = false;
        getroffenSperre = false;
        geradeGetroffen = false;

        tot = false;
        isBlocking = false;
        starteAngriff = false;
        timerSperre = false;
        strafeSperre = false;
        audi = gameObject.GetComponent<AudioSource>();

    }

    /// <summary>
    /// Startet einen Timer.
    /// Am Ende wird gecheckt, ob der Spieler gerade eine Blockanimation ausfuehrt.
    /// Wenn nicht laeuft der Schlag an, ansonsten muss die Routile neu gestartet werden.
    /// </summary>
    /// <returns></returns>
    private IEnumerator AngriffTimer()
    {
        // The player's laufSperre is remembered here and cleared after the wait only if it was set
        // both before and after.
        bool laufSperre = spieler.laufSperre;
        timerSperre = true;
        // Both bounds are ints, so the integer overload with an exclusive maximum applies: with
        // hitIntervall 5, the wait is 2, 3 or 4 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(hitIntervall/2, hitIntervall));
        

        if (laufSperre && spieler.laufSperre)
        {
            spieler.laufSperre = false;
        }

        // A blocking player means no attack starts; clearing timerSperre lets FixedUpdate start a
        // fresh timer on its next step.
        if (spieler.isBlocking)
        {
            timerSperre = false;
        }
        else
        {
            starteAngriff = true;
        }


    }

    public void WirdGeblockt()
    {
        StartCoroutine(BlockTimer());
    }

    private IEnumerator BlockTimer()
    {
        yield return new WaitForSeconds(.3f);
        WurdeGeblockt();
    }

    void OnTriggerEnter(Collider other)
    {
        if (tot)
        {
            return;
        }
        if (other.gameObject.tag.Equals("Spielerwaffe"))
        {
            Getroffen();
        }
    }

    public void ButtonEinschalten()
    {
        if (ani.GetBool("tot"))
        {
            return;
        }
        btn.gameObject.SetActive(true);
        buttonOn = true;
    }

    public void ButtonAusschalten()
    {
        btn.gameObject.SetActive(false);
        buttonOn = false;
    }

    void Update()
    {
        if (geradeGetroffen)
        {
            // Pushes the enemy back along its facing at 0.2 units per second while geradeGetroffen
            // is set.
            gameObject.transform.position -= .2f*gameObject.transform.forward*Time.deltaTime;
        }
        if (btn.active)
        {
            btn.transform.LookAt(cam.transform);
        }else if (starteAngriff)
        {
            if (Vector3.Distance(gameObject.transform.position, spieler.transform.position) < 3f)
            {
                ButtonEinschalten();
            }
        }
    }

    private void Getroffen()
    {
        if (isBlocking)
        {
            audi.clip = clips[3];
            audi.Play();
            spieler.Geblockt();
        }else if (!getroffenSperre)
        {
            getroffenSperre = true;
            geradeGetroffen = true;
            if (rechts)
            {
                // Random.Range(100, 299) gives 100–298, so dividing by 100 yields 1 or 2 and picks
                // one of two hit animations. GegnerGetHit resets these integers to 0.
                ani.SetInteger("getroffenRechts", (UnityEngine.Random.Range(100, 299) / 100));
            }
            else
            {
                ani.SetInteger("getroffenLinks", (UnityEngine.Random.Range(100, 299) / 100));
            }
            GetDamage();
        }
    }

    private void GetDamage()
    {
        leben--;
        // Range(0, 299)/100 yields 0, 1 or 2, picking one of the first three clips. Together with
        // clips[3] for the block sound, clips needs at least four entries.
        audi.clip = clips[UnityEngine.Random.Range(0, 299) / 100];
        audi.Play();
        // tot makes OnTriggerEnter and FixedUpdate ignore this enemy from now on, and the player
        // removes it and counts it as defeated.
        if (leben <= 0)
        {
            ani.SetBool("tot", true);
            tot = true;
            spieler.RemoveGegner(this);
            geaddet = false;
            spieler.GegnerBesiegt(gameObject);
        }
    }

    public void ColOn()
    {
        // This is checked at the moment of the strike, so a player who is already blocking is not
        // hit.
        if (!spieler.isBlocking)
        {
            waffeCol.enabled = true;
        }
    }

    public void ColOff()
    {
        waffeCol.enabled = false;
    }

    public void SchlagAnfang()
    {
        // Clearing starteAngriff and schlagen makes the swing play once; timerSperre stays set
        // until SchlagEnde or SchlagAbbrechen.
        if (!buttonOn)
        {
            ButtonEinschalten();
        }
        starteAngriff = false;
        ani.SetBool("schlagen", false);
    }

    public void SchlagAbbrechen()
    {
        
        ButtonAusschalten();
        timerSperre = false;
        starteAngriff = false;
        ani.SetBool("schlagen", false);
        waffeCol.enabled = false;
    }

    public void SchlagEnde()
    {
        ButtonAusschalten();
        timerSperre = false;
    }

    public void SpawnHerz()
    {
        // Without mitte, no heart spawns and the enemy is not destroyed; otherwise the enemy is
        // destroyed 0.2 s after the heart appears.
        if (mitte != null)
        {
            Instantiate(herz, mitte.transform.position, Quaternion.Euler(-90, 0, 0));
            StartCoroutine(Warte());
        }
    }

    private IEnumerator Warte()
    {
        yield return new WaitForSeconds(.2f);
        Destroy(gameObject);
    }

    void FixedUpdate()
    {
        if (tot)
        {
            return;
        }
        // LookAt uses the full position, so the enemy also tilts when the player is higher or
        // lower.
        gameObject.transform.LookAt(spieler.gameObject.transform.position);

        float distanz = Vector3.Distance(spieler.gameObject.transform.position, gameObject.transform.position);

        if (starteAngriff)
        {
            if (distanz > 1f)
            {
                ani.SetInteger("strafe", 0);
                ani.SetBool("laufen", true);
            }
            else
            {
                ani.SetBool("laufen", false);
                ani.SetInteger("strafe", 0);
                ani.SetBool("schlagen", true);
            }
        }
        else
        {
            // Distances of exactly 3 or 10 match none of these branches, so the animator keeps its
            // current state.
            if (distanz > 3f && distanz < 10f)
            {
                // AddGegner is called on every physics step until geaddet becomes true through
                // VonSpielerGeaddet.
                if (!geaddet)
                {
                    spieler.AddGegner(this);
                }
                ani.SetBool("laufen", true);
                ani.SetInteger("strafe", 0);
            }
            else if (distanz < 3f)
            {
                if (!timerSperre)
                {
                    StartCoroutine(AngriffTimer());
                }
                if (!strafeSperre)
                {
                    strafeSperre = true;
                    // The value is again 1 or 2, a random strafe direction; RemoveStrafeSperre
                    // resets it to 0 after 0.1 s.
                    ani.SetInteger("strafe", (UnityEngine.Random.Range(100, 299)/100));
                    StartCoroutine(RemoveStrafeSperre());
                }

                ani.SetBool("laufen", false);
            }
            else if (geaddet && distanz > 10f)
            {
                geaddet = false;
                spieler.RemoveGegner(this);
            }
        }
    }

    IEnumerator RemoveStrafeSperre()
    {
        yield return new WaitForSeconds(.1f);
        ani.SetInteger("strafe", 0);
        // This uses the float overload, so the next strafe may start 2 to 4.5 s later.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2,4.5f));
        strafeSperre = false;
    }

    public void SperreEntfernen()
    {
        getroffenSperre = false;
    }

    public void VonSpielerGeaddet()
    {
        geaddet = true;
    }

    public void StartBlock(bool b)
    {
        // The hit side is recorded even when no block starts, so Getroffen later picks the
        // matching hit animation.
        rechts = b;

        // The integer range is 1–100; with blockWahrscheinlichkeit 10, a block starts on 10 of the
        // 100 values, and only within 3 units.
        int n = UnityEngine.Random.Range(1, 101);
        if (n <= blockWahrscheinlichkeit && Vector3.Distance(gameObject.transform.position, spieler.transform.position) < 3f)
        {
            isBlocking = true;
            ani.SetInteger("strafe", 0);
            ani.SetBool("laufen", false);
            ani.SetBool("blocken", true);

        }
    }

    public void WurdeGeblockt()
    {
        // Plays the hit reaction and sets getroffenSperre without lowering leben.
        getroffenSperre = true;
        geradeGetroffen = true;
        spieler.PlayBlockSound();
        if (rechts)
        {
            ani.SetInteger("getroffenRechts", (UnityEngine.Random.Range(100, 299) / 100));
        }
        else
        {
            ani.SetInteger("getroffenLinks", (UnityEngine.Random.Range(100, 299) / 100));
        }
    }

    public void EndBlock()
    {
        isBlocking = false;
        ani.SetBool("blocken", false);
    }

    public void SetHitIntervall(int i)
    {
        hitIntervall = i;
    }
}
