/*
 * Runs the opening cutscene. Starte hides the player and control canvas, covers the screen and
 * freezes this object's animator. FadeIn then releases the animator, whose ArgueBehaviour drives
 * Teil1, Teil2, the fade steps and VaterEnde. Dialogue from TextManager.vater is typed letter by
 * letter into a button that fades in and out. VaterEnde switches cameras, swaps the sleeping
 * player for the playable one, records "cutscene1Gezeigt" in PlayerPrefs and releases movement.
 * ButtonWeiter pages through the control hints collected in Starte.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Cutscene1 : MonoBehaviour {

    public Button btn;
    public Text btnText;
    public GameObject sleepingPlayer;

    public GameObject spieler;
    private GameObject vater;

    public Camera cam1;
    public Camera cam2;
    public Camera cam3;
    public Camera spielerCam;

    public RawImage fadeBild;
    public AudioSource equipSound;
    public CanvasAni canAni;
    public GameObject vaterA;
    public Canvas steuerungCan;

    public AudioClip vater2;

    /// <summary>
    /// Control hints consumed from the front by ButtonWeiter; the list only exists after Starte has
    /// run.
    /// </summary>
    private List<string> steuerungText;
    public Text spaeterText;
    public TextMeshProUGUI text1;
    public TextMeshProUGUI text2;

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Entry point that has to run first; it also sets vater to this object, which FadeIn and
    /// VaterEnde use.
    /// </summary>
    public void Starte() {
        spielerCam.gameObject.GetComponent<AudioSource>().Stop();
        sleepingPlayer.SetActive(false);
        steuerungCan.gameObject.SetActive(false);
        vaterA.gameObject.SetActive(false);
        spieler.gameObject.SetActive(false);
        spielerCam.gameObject.GetComponent<CameraLook>().DisableKamera();
        cam2.gameObject.SetActive(false);
        cam1.enabled = true;
        fadeBild.gameObject.SetActive(true);
        vater = this.gameObject;
        // Speed 0 holds the animation, and with it ArgueBehaviour's timing, until FadeIn sets it
        // back to 1.
        vater.GetComponent<Animator>().speed = 0;
        steuerungText = new List<string>();
        steuerungText.Add(TextManager.vater[8]);
        steuerungText.Add(TextManager.vater[9]);
        steuerungText.Add(TextManager.vater[10]);
        steuerungText.Add(TextManager.vater[11]);
        steuerungText.Add(TextManager.vater[12]);
        spaeterText.text = TextManager.vater[43];
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Shows spaeterText for 3 seconds, fades it over 1 second, and waits 2 seconds in total. It
    /// then starts the animation and the camera's audio and fades the black overlay out over 2
    /// seconds.
    /// </summary>
    IEnumerator FadeIn() {
        yield return new WaitForSeconds(3);
        spaeterText.CrossFadeAlpha(0, 1, false);
        yield return new WaitForSeconds(2);
        vater.GetComponent<Animator>().speed = 1;
        spielerCam.gameObject.GetComponent<AudioSource>().Play();
        fadeBild.CrossFadeAlpha(0, 2, false);
    }

    public void Teil1() {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[0]));
    }

    public IEnumerator Teil2() {
        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[1]));
    }

    public void TeilFadeOut() {
        StartCoroutine(FadeButton(false, 0.3f));

    }

    public void TeilFadeIn(int i) {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[i]));
        if (i == 2) {
            this.gameObject.GetComponent<AudioSource>().Play();
        } else if (i == 4) {
            this.gameObject.GetComponent<AudioSource>().clip = vater2;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Fades to black for 3 seconds, then shows camera 2 with the sleeping player and moves the
    /// father 5 units down. After 4 more seconds it fades to black, plays the equip sound and swaps
    /// in the playable character. After 3 seconds it shows camera 3 with movement locked, and after
    /// another 2.3 seconds it records the flag and gives control back.
    /// </summary>
    public IEnumerator VaterEnde() {
        fadeBild.CrossFadeAlpha(1, 2, false);
        yield return new WaitForSeconds(3);
        fadeBild.CrossFadeAlpha(0, 2, false);
        cam1.gameObject.SetActive(false);
        vater.transform.Translate(0, -5, 0);
        cam2.gameObject.SetActive(true);
        sleepingPlayer.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);
        fadeBild.CrossFadeAlpha(1, 2, false);
        yield return new WaitForSeconds(2);
        equipSound.Play();
        vaterA.gameObject.SetActive(true);
        spieler.gameObject.SetActive(true);
        sleepingPlayer.gameObject.SetActive(false);
        yield return new WaitForSeconds(3);
        cam3.enabled = true;
        spielerCam.gameObject.GetComponent<CameraLook>().EnableKamera();
        spielerCam.enabled = false;
        cam2.enabled = false;
        spieler.GetComponent<CharAni>().laufSperre = true;
        fadeBild.CrossFadeAlpha(0, 2, false);
        yield return new WaitForSeconds(2.3f);
        PlayerPrefs.SetInt("cutscene1Gezeigt", 1);
        spielerCam.gameObject.GetComponent<CameraLook>().EnableKamera();
        cam3.enabled = false;
        spieler.GetComponent<CharAni>().laufSperre = false;
    }

    /// <summary>
    /// Each call moves the next hint into text2. Once none are left, it hides the canvas, restores
    /// the player camera and unlocks movement.
    /// </summary>
    public void ButtonWeiter() {
        if (steuerungText.Count == 0) {
            steuerungCan.gameObject.SetActive(false);
            spielerCam.gameObject.GetComponent<CameraLook>().EnableKamera();
            cam3.enabled = false;
            spieler.GetComponent<CharAni>().laufSperre = false;
        } else {
            text2.text = steuerungText[0];
            steuerungText.RemoveAt(0);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Clears the button text, then appends one character every CanvasAni.textspeed seconds, so a
    /// line of n characters takes n times that delay.
    /// </summary>
    IEnumerator PrintText(string s) {
        s = TextManager.FormatiereText(s);
        btnText.text = "";
        for (int i = 0; i < s.Length; i++) {
            yield return new WaitForSeconds(CanvasAni.textspeed);
            btnText.text += s[i];
        }
    }

    /// <summary>
    /// Fades the button's alpha from 0 to 1 or from 1 to 0 over duration seconds of frame time. It
    /// enables the button, image and text first so a fade-in can show. RGB values are captured at
    /// the start, so only alpha changes.
    /// </summary>
    IEnumerator FadeButton(bool fadeIn, float duration) {
        Button button = btn;
        button.gameObject.SetActive(true);
        float counter = 0f;

        float a, b;

        if (fadeIn) {
            a = 0;
            b = 1;
        } else {
            a = 1;
            b = 0;
        }

        Image buttonImage = button.GetComponent<Image>();
        Text buttonText = button.GetComponentInChildren<Text>();

        if (!button.enabled) {
            button.enabled = true;
        }
        if (!buttonImage.enabled) {
            buttonImage.enabled = true;
        }
        if (!buttonText.enabled) {
            buttonText.enabled = true;
        }

        Color buttonColor = buttonImage.color;
        Color textColor = buttonText.color;
        ColorBlock colorBlock = button.colors;

        while (counter < duration) {
            counter += Time.deltaTime;
            // counter/duration can pass 1 on the last frame; Mathf.Lerp clamps it, so alpha ends
            // exactly at the target.
            float alpha = Mathf.Lerp(a, b, counter / duration);

            // None and ColorTint fade the image and text directly; SpriteSwap also fades the color
            // block tint.
            if (button.transition == Selectable.Transition.None || button.transition == Selectable.Transition.ColorTint) {
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            } else if (button.transition == Selectable.Transition.SpriteSwap) {
                //  It seems Unity applies a color tint to the sprite when it's swapped as well as using the sprite swapped
                //  You can apply the alpha to this colour tint to fade the sprite correctly
                colorBlock.normalColor = new Color(colorBlock.normalColor.r, colorBlock.normalColor.g, colorBlock.normalColor.b, alpha);
                colorBlock.pressedColor = new Color(colorBlock.pressedColor.r, colorBlock.pressedColor.g, colorBlock.pressedColor.b, alpha);
                colorBlock.highlightedColor = new Color(colorBlock.highlightedColor.r, colorBlock.highlightedColor.g, colorBlock.highlightedColor.b, alpha);
                colorBlock.disabledColor = new Color(colorBlock.disabledColor.r, colorBlock.disabledColor.g, colorBlock.disabledColor.b, alpha);

                button.colors = colorBlock;

                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            } else {
                Debug.LogError("Button Transition Type not Supported");
            }

            yield return null;
        }
        // Only a fade-out hides and deactivates the button; a fade-in leaves it visible.
        if (!fadeIn) {
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }
    }

}
