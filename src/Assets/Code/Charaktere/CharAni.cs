/*
 * Controls the player character. Each frame it reads cross-platform input and turns it into
 * animator parameters and movement relative to the camera. The jump button is routed, in priority
 * order, to blocking an enemy, advancing dialogue, interacting, or rolling. Trigger contacts
 * handle interactables, enemy weapon hits, heart pickups and falling into the abyss. Hit points
 * live in PlayerPrefs under "HP" and are mirrored onto a row of heart images. The enemy list
 * filled by AddGegner is shared by blocking, combo targeting, camera distance and each enemy's hit
 * interval. Lock flags are set here and cleared by timed coroutines or by public methods such as
 * EndBlock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using ThirdPersonCamera;
using UnityEngine.UI;


public class CharAni : MonoBehaviour {

    /// <summary>
    /// Animator parameters used in this class are "armed", "blocken", "schlagen", "Laufen" (0 to 2
    /// from stick tilt, 3 during a roll), "geblockt", "getroffen", "gestorben" and "tot".
    /// </summary>
    Animator ani;
    private BoxCollider col;
    /// <summary>
    /// Collider of the armed sword, disabled in Awake and switched afterwards only through
    /// SetSchwertCollider.
    /// </summary>
    private BoxCollider schwertcol;
    private Camera cam;
    public GameObject schwertArmed;
    public GameObject schwertUnarmed;
    public GameObject schildArmed;
    public GameObject schildUnarmed;
    /// <summary>
    /// Camera-relative move vector, recomputed in FixedUpdate only while stick tilt is above 0.1.
    /// </summary>
    public Vector3 moveDirection;
    /// <summary>
    /// While true, FixedUpdate pushes the character along its move or target direction at 3 units
    /// per second; this class only reads it.
    /// </summary>
    public bool fliegNachVorne;
    public int schlagNr;
    private Interagieren currentInteractable;
    /// <summary>
    /// While true, FixedUpdate treats the stick as released, and Update ignores rolling and Fire1.
    /// </summary>
    public bool laufSperre;
    private CanvasAni canAni;
    /// <summary>
    /// Enemy chosen by combo targeting in FixedUpdate as the one closest to the line of movement.
    /// </summary>
    public GameObject currentTarget;
    /// <summary>
    /// Enemies registered through AddGegner; list order decides which attacking enemy gets blocked
    /// when several qualify.
    /// </summary>
    public List<GameObject> gegnerListe = new List<GameObject>();
    /// <summary>
    /// Turns on target lock in FixedUpdate; this class never sets it.
    /// </summary>
    public bool inCombo;
    /// <summary>
    /// Set by Getroffen and cleared after 2 seconds, so hits in between are ignored.
    /// </summary>
    bool getroffenSperre;
    /// <summary>
    /// Limits the "geblockt" reaction to once per second.
    /// </summary>
    bool blockSperre;
    /// <summary>
    /// Prevents a new roll until EntferneRollSperre runs 0.6 seconds later.
    /// </summary>
    bool rollSperre;
    private AudioSource audi;
    public AudioClip herz;
    public AudioClip hit;
    public AudioClip block;
    public bool isBlocking;
    // Herzanzeige
    public Texture schwarz;
    public Texture rot;
    /// <summary>
    /// Heart images in display order: herzen[i] is the one whose name contains the number i+1.
    /// </summary>
    private RawImage[] herzen;
    //Kamera
    private Follow follow;
    private CameraController camControl;

    /// <summary>
    /// Finds the camera tagged "Spielercam" and takes CanvasAni from its first child tagged
    /// "GuiCanvas"; if no child matches, canAni stays null. InitialisiereHerzen has to run before
    /// the closing AktualisiereHerzen, which reads herzen.
    /// </summary>
    void Awake() {
        InitialisiereHerzen();
		cam = GameObject.FindGameObjectWithTag("Spielercam").GetComponent<Camera>();
		for (int i = 0; i < cam.gameObject.transform.childCount; i++) {
			if ( cam.gameObject.transform.GetChild(i).gameObject.tag.Equals("GuiCanvas")){
				canAni = cam.gameObject.transform.GetChild(i).gameObject.GetComponent<CanvasAni>();
				break;
			}
		}
        laufSperre = false;
        fliegNachVorne = false;
        rollSperre = false;
        audi = this.gameObject.GetComponent<AudioSource>();
        ani = this.gameObject.GetComponent<Animator>();
        col = this.gameObject.GetComponent<BoxCollider>();
        // The collider is fetched before the armed sword is deactivated, so later
        // SetSchwertCollider calls still reach it.
        schwertcol = schwertArmed.GetComponent<BoxCollider>();
        schwertcol.enabled = false;
        schwertArmed.gameObject.SetActive(false);
        schlagNr = 0;
        inCombo = false;
        getroffenSperre = false;
        isBlocking = false;
        follow = cam.gameObject.GetComponent<Follow>();
        camControl = cam.gameObject.GetComponent<CameraController>();
        AktualisiereHerzen();
    }

    /// <summary>
    /// Sorts the objects tagged "HerzLeiste" by the number in their name. For slot i it scans every
    /// object and keeps the last whose name contains i+1, so an object with "2" in its name lands
    /// in herzen[1]. A slot with no match stays null.
    /// </summary>
    void InitialisiereHerzen()
    {
        GameObject[] kette = GameObject.FindGameObjectsWithTag("HerzLeiste");
        herzen = new RawImage[kette.Length];
        for (int i = 0; i < kette.Length; i++)
        {
            for (int j = 0; j < kette.Length; j++)
            {
                if (kette[j].name.Contains("" + (i + 1)))
                {
                    herzen[i] = kette[j].GetComponent<RawImage>();
                }
            }
        }
    }

    /// <summary>
    /// Sets the block and movement locks together and clears "blocken", which Update set when the
    /// block began; EndBlock releases both locks.
    /// </summary>
    public void StartBlock() {
        isBlocking = true;
        laufSperre = true;
        ani.SetBool("blocken", false);
    }

    public void EndBlock() {
        isBlocking = false;
        laufSperre = false;
    }

    /// <summary>
    /// Jump takes the first case that applies: block an attacking enemy, advance dialogue,
    /// interact, roll, or sheathe the weapon. Fire1 attacks when armed and draws the weapon
    /// otherwise.
    /// </summary>
    void Update() {
        // Schlag
        if (CrossPlatformInputManager.GetButtonDown("Jump")) {
            int gegnerMitBlock = GegnerHatButtonOn();
            // A block needs an enemy with buttonOn, a drawn weapon, and no block already running.
            if (gegnerMitBlock >= 0 && ani.GetBool("armed") && !isBlocking) {
                ani.SetBool("blocken", true);
                isBlocking = true;
                // Turns toward the enemy on the horizontal plane only, keeping the character's own
                // height so it does not tilt.
                transform.LookAt(new Vector3(gegnerListe[gegnerMitBlock].transform.position.x, transform.position.y, gegnerListe[gegnerMitBlock].transform.position.z));
                // Every enemy's swing is cancelled, but only the chosen one is told it was
                // blocked.
                for (int i = 0; i < gegnerListe.Count; i++) {
                    gegnerListe[i].GetComponent<Gegner>().SchlagAbbrechen();
                    if (i == gegnerMitBlock) {
                        gegnerListe[i].GetComponent<Gegner>().WirdGeblockt();
                    }
                }
            }
            else if (canAni.canWeiter) {
                canAni.Weiter();
            } else if (currentInteractable != null && !canAni.textboxAktiv) {
                if (currentInteractable.GetCanInteract()) {
                    currentInteractable.SpielerInteracts();
                    SpielerInteracts();
                }
            } else if (!laufSperre) {
                float h = CrossPlatformInputManager.GetAxis("Horizontal");
                float v = CrossPlatformInputManager.GetAxis("Vertical");
                // Stick magnitude; a diagonal can exceed 0.9 with neither axis at full tilt, e.g.
                // h = v = 0.7 gives about 0.99, enough to roll.
                float t = Mathf.Sqrt(v * v + h * h);
                if (!rollSperre && t > 0.9f && !isBlocking) {
                    rollSperre = true;
                    ani.SetInteger("Laufen", 3);
                    StartCoroutine(EntferneRollSperre());
                }
                else if (gegnerListe.Count == 0){
                    ani.SetBool("armed", false);
                }
            }
        }
        else if (CrossPlatformInputManager.GetButtonDown("Fire1") && !laufSperre) {
            if (ani.GetBool("armed")) {
                ani.SetInteger("schlagen", 1);
            }
            else {
                ani.SetBool("armed", true);
            }
        }
    }

    /// <summary>
    /// Resets "Laufen" to 0 as well, because FixedUpdate only rewrites it while it is below 3.
    /// </summary>
    IEnumerator EntferneRollSperre() {
        yield return new WaitForSeconds(0.6f);
        rollSperre = false;
        ani.SetInteger("Laufen", 0);
    }

    /// <summary>
    /// Returns the index of the first enemy whose buttonOn is set, or -1 if there is none.
    /// </summary>
    int GegnerHatButtonOn() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            if (gegnerListe[i].GetComponent<Gegner>().buttonOn) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Swaps the unarmed sword and shield models for the armed ones and sets "armed". While the
    /// armed sword is active, calls do nothing.
    /// </summary>
    public void CheckForActiveSword() {
        if (!schwertArmed.active) {
            schwertArmed.SetActive(true);
            this.schildArmed.SetActive(true);
            this.schildUnarmed.SetActive(false);
            this.schwertUnarmed.SetActive(false);
            this.ani.SetBool("armed", true);
        }
    }

    /// <summary>
    /// Only clears "armed"; the weapon models are not swapped back here.
    /// </summary>
    public void WaffeEinstecken() {
        this.ani.SetBool("armed", false);
    }

    /// <summary>
    /// Passes true to every enemy's StartBlock; StarteSchlagenRechts passes false, and EndeSchlagen
    /// ends the block on all of them.
    /// </summary>
    public void StarteSchlagenLinks() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            gegnerListe[i].GetComponent<Gegner>().StartBlock(true);
        }
    }

    public void StarteSchlagenRechts() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            gegnerListe[i].GetComponent<Gegner>().StartBlock(false);
        }
    }

    public void EndeSchlagen() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            gegnerListe[i].GetComponent<Gegner>().EndBlock();
        }
    }

    /// <summary>
    /// An interactable with an empty list shows nothing and leaves movement free; otherwise
    /// movement locks while CanvasAni shows the first text.
    /// </summary>
    private void SpielerInteracts() {
        if (currentInteractable.ListeIstLeer()) {
            return;
        }
        laufSperre = true;
        canAni.ShowFirstText(currentInteractable);
    }

    /// <summary>
    /// Plays the "geblockt" reaction at most once per second; calls inside that window are dropped.
    /// </summary>
    public void Geblockt() {
        if (!blockSperre) {
            ani.SetBool("geblockt", true);
            blockSperre = true;
            StartCoroutine(RemoveBlockSperre());
        }
    }

    IEnumerator RemoveBlockSperre() {
        yield return new WaitForSeconds(1);
        blockSperre = false;
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag.Equals("Interactable")) {
            // When the player enters a different interactable, the old one is told the player left
            // before it is replaced.
            if (currentInteractable != null && currentInteractable != other.gameObject.GetComponent<Interagieren>()) {
                currentInteractable.SpielerExit();
            }
            currentInteractable = other.gameObject.GetComponent<Interagieren>();
            currentInteractable.SpielerEnter();
        }
        else if (other.gameObject.tag.Equals("Gegnerwaffe")) {
            // While blocking, the hit is passed to the Gegner on the weapon's root object and
            // causes no damage.
            if (isBlocking) {
                other.gameObject.transform.root.GetComponent<Gegner>().WurdeGeblockt();
            }
            else if (!getroffenSperre) {
                Getroffen();
            }
        }
        else if (other.gameObject.tag.Equals("Herz")) {
            Destroy(other.gameObject);
            audi.clip = herz;
            audi.Play();
            GetHerz();
        }
        else if (other.gameObject.tag.Equals("Abgrund")) {
            // The abyss sets HP straight to 0, whatever the current value, then runs the death
            // sequence.
            PlayerPrefs.SetInt("HP", 0);
            AktualisiereHerzen();
            StartCoroutine(Gestorben());
        }
    }

    /// <summary>
    /// Locks movement, plays the death animation and after 5 seconds loads "Menu" through
    /// CameraLook on the player camera.
    /// </summary>
    IEnumerator Gestorben() {
        laufSperre = true;
        ani.SetBool("gestorben", true);
        ani.SetBool("tot", true);
        yield return new WaitForSeconds(5);
        laufSperre = false;
        cam.gameObject.GetComponent<CameraLook>().LadeScene("Menu");
    }

    void GetHerz() {
        // HP is capped at 6; a pickup at 6 still plays the sound and redraws the hearts but adds
        // nothing.
        if (PlayerPrefs.GetInt("HP") < 6) {
            PlayerPrefs.SetInt("HP", PlayerPrefs.GetInt("HP") + 1);
        }
        AktualisiereHerzen();
    }

    /// <summary>
    /// Paints every heart black, then the first HP hearts red; with HP 3 and six images, herzen[0]
    /// to herzen[2] are red and the rest black.
    /// </summary>
    void AktualisiereHerzen() {
        for (int i = 0; i < herzen.Length; i++)
        {
            herzen[i].texture = schwarz;
        }
        for (int i = 0; i < PlayerPrefs.GetInt("HP"); i++)
        {
            herzen[i].texture = rot;
        }
    }

    /// <summary>
    /// Starts dialogue with the given object without a trigger contact. currentInteractable is
    /// cleared afterwards, so the next Jump does not reopen it.
    /// </summary>
    public void ForceTalk(GameObject other) {
        if (other.tag.Equals("Interactable")) {
            if (currentInteractable != null && currentInteractable != other.gameObject.GetComponent<Interagieren>()) {
                currentInteractable.SpielerExit();
            }

            currentInteractable = other.gameObject.GetComponent<Interagieren>();
            currentInteractable.SpielerInteracts();
            laufSperre = true;
            canAni.ShowFirstText(currentInteractable);
            currentInteractable = null;
        }
    }

    public void GegnerSperreEntfernen() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            gegnerListe[i].GetComponent<Gegner>().SperreEntfernen();
        }
    }

    /// <summary>
    /// Starts the 2-second hit lock and plays the hit sound. If HP is above 0 it drops by one, and
    /// reaching 0 starts Gestorben instead of the hit animation. At HP 0 only the sound and the
    /// lock happen.
    /// </summary>
    void Getroffen() {
        getroffenSperre = true;
        audi.clip = hit;
        audi.Play();
        StartCoroutine(GetroffenTimer());
        if (PlayerPrefs.GetInt("HP") > 0) {
            PlayerPrefs.SetInt("HP", PlayerPrefs.GetInt("HP") - 1);
            AktualisiereHerzen();
            if (PlayerPrefs.GetInt("HP") == 0) {
                StartCoroutine(Gestorben());
            }
            else {
                ani.SetBool("getroffen", true);
            }
        }
    }

    IEnumerator GetroffenTimer() {
        yield return new WaitForSeconds(2);
        getroffenSperre = false;
    }

    /// <summary>
    /// Reports the defeated enemy to the IStoryManager on the player camera.
    /// </summary>
    public void GegnerBesiegt(GameObject gegner) {
		cam.gameObject.GetComponent<IStoryManager>().HatInteragiert(gegner);
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.tag.Equals("Interactable")) {
            other.gameObject.GetComponent<Interagieren>().SpielerExit();
            // The exited object is always told the player left, but the reference is cleared only
            // if it is the current interactable.
            if (currentInteractable == other.gameObject.GetComponent<Interagieren>()) {
                currentInteractable = null;
            }
        }
    }

    /// <summary>
    /// Maps stick magnitude to "Laufen": above 0.9 gives 2, above 0.3 gives 1, otherwise 0. A roll
    /// (3) is left alone until it ends.
    /// </summary>
    void FixedUpdate() {
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        if (laufSperre) {
            h = 0;
            v = 0;
        }
        float t = Mathf.Sqrt(v * v + h * h);
        if (ani.GetInteger("Laufen") < 3) {
            if (t > 0.9f) {
                ani.SetInteger("Laufen", 2);
            }
            else if (t > 0.3f) {
                ani.SetInteger("Laufen", 1);
            }
            else {
                ani.SetInteger("Laufen", 0);
            }
        }

        if (t > 0.1f) {
            // Camera forward flattened onto the ground plane, so vertical camera pitch does not
            // drive movement.
            Vector3 camForward = cam.transform.TransformDirection(Vector3.forward);
            camForward.y = 0;

            // Rotating (x, 0, z) to (z, 0, -x) gives the perpendicular to the right; a forward of
            // (0, 0, 1) yields a right of (1, 0, 0).
            Vector3 camRight = new Vector3(camForward.z, 0, -camForward.x);

            moveDirection = (h * camRight) + (v * camForward);
            // In a combo, the target is the enemy nearest the line from the player along the stick
            // direction, so steering picks the opponent.
            if (gegnerListe.Count > 0 && inCombo) {
                int targetID = 0;
                // The starting value is above any expected distance, so the first enemy is always
                // taken; enemies behind the player score about 1000 more.
                float temp = 999999;
                for (int i = 0; i < gegnerListe.Count; i++) {
                    float gegnerWert = AbstandPunktGerade(this.gameObject.transform.position, moveDirection, gegnerListe[i].transform.position);
                    if (gegnerWert < temp) {
                        temp = gegnerWert;
                        targetID = i;
                    }
                }
                currentTarget = gegnerListe[targetID];
                this.gameObject.transform.LookAt(gegnerListe[targetID].transform.position);
                if (fliegNachVorne) {
                    moveDirection = gegnerListe[targetID].transform.position - this.gameObject.transform.position;
                    moveDirection = Vector3.Normalize(moveDirection);
                    this.gameObject.transform.position = this.gameObject.transform.position + (moveDirection * 3) * Time.deltaTime;
                }
            }
            else {
                this.gameObject.transform.LookAt(this.gameObject.transform.position + moveDirection);
                if (fliegNachVorne) {
                    moveDirection = Vector3.Normalize(moveDirection);
                    this.gameObject.transform.position = this.gameObject.transform.position + (moveDirection * 3) * Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Works on the ground plane. It projects c onto the line through a with direction b, using g =
    /// (c−a)·b / b·b and foot point a + g·b, and returns the distance from c to that point.
    /// Example: a = (0,0,0), b = (1,0,0), c = (2,0,3) gives g = 2, foot (2,0,0) and distance 3.
    /// With c = (−2,0,3), g = −2, so the result is 1003.
    /// </summary>
    private static float AbstandPunktGerade(Vector3 a, Vector3 b, Vector3 c) {
        float wert = 0;
        //kürzester Abstand Punkt-Gerade
        //puntkt A, Geradenvektor b, Punkt C
        a.y = 0;
        b.y = 0;
        c.y = 0;
        var f = c - a;
        var g = Vector3.Dot(f, b) / Vector3.Dot(b, b);
        var h = a + g * b;
        wert = Vector3.Distance(h, c);
        //ignoriert Objekte im Rücken
        if (g < 0) {
            wert += 1000;
        }
        return wert;
    }

	public void SetSchwertCollider(bool an){
		schwertcol.enabled = an;
	}

    /// <summary>
    /// Duplicates are ignored. A new enemy triggers a hit-interval update for all enemies, and the
    /// first one switches the camera to kampfDistanz with a downward tilt.
    /// </summary>
    public void AddGegner(Gegner gegner) {
        if (!gegnerListe.Contains(gegner.gameObject)) {
            gegnerListe.Add(gegner.gameObject);
            AktualisiereHitIntervall();
            gegner.VonSpielerGeaddet();
            if (gegnerListe.Count == 1) {
                camControl.desiredDistance = cam.gameObject.GetComponent<CameraLook>().kampfDistanz;
                follow.tiltVector.y = -0.5f;
            }
        }
    }

    /// <summary>
    /// When the last enemy leaves, the camera goes back to normalDistanz and zero tilt.
    /// </summary>
    public void RemoveGegner(Gegner gegner) {
        gegnerListe.Remove(gegner.gameObject);
        AktualisiereHitIntervall();
        if (gegnerListe.Count == 0) {
            camControl.desiredDistance = cam.gameObject.GetComponent<CameraLook>().normalDistanz;
            follow.tiltVector.y = 0;
        }
    }

    /// <summary>
    /// Each enemy's interval is 4 times the enemy count, e.g. three enemies get 12 each, spreading
    /// their attacks as more join.
    /// </summary>
    void AktualisiereHitIntervall() {
        for (int i = 0; i < gegnerListe.Count; i++) {
            gegnerListe[i].GetComponent<Gegner>().SetHitIntervall(4 * gegnerListe.Count);
        }
    }

    public void PlayBlockSound(){
        audi.clip = block;
        audi.Play();
    }

}
