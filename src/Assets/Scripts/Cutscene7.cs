/*
 * Runs two scripted sequences around a fight. Starte takes control from the player by activating
 * cam1, disabling the tagged player camera and setting laufSperre. StartTalk then shows one line,
 * covers the screen with fadeBild while endbossManager.SpawnGegner runs, and hands the camera and
 * movement back. Ende is a public coroutine that the caller must run with StartCoroutine; it takes
 * control again through cam2, shows two more lines, fades to opaque and loads Menu. Dialogue goes
 * through FadeButton and PrintText on the shared btn and btnText, timed by fixed waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cutscene7 : MonoBehaviour
{
    public Button btn;
    public Text btnText;
    public RawImage fadeBild;
    public Camera cam1, cam2;
    public Endbossmanager endbossManager;
    private CameraLook spielercam;
    private CharAni spieler;
    private Animator camAni;

    private void Awake()
    {
        // Both lookups go by tag in Awake, so objects tagged Spielercam and Spieler carrying these
        // components must already exist. If either is missing, GetComponent is called on null and
        // throws here.
        spielercam = GameObject.FindGameObjectWithTag("Spielercam").GetComponent<CameraLook>();
        spieler = GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>();

        camAni = cam1.gameObject.GetComponent<Animator>();
    }

    public void Starte()
    {
        cam1.gameObject.SetActive(true);

        spielercam.DisableKamera();

        // laufSperre stays set until StartTalk finishes, 1+8+1+1+1 = 12 seconds later.
        spieler.laufSperre = true;

        StartCoroutine(StartTalk());
    }

    private IEnumerator StartTalk()
    {
        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[79]));

        yield return new WaitForSeconds(8f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        fadeBild.gameObject.SetActive(true);
        // The zero-duration call snaps the overlay to transparent, so the 1-second fade that
        // follows always starts from 0, whatever alpha was left before.
        fadeBild.CrossFadeAlpha(0.0f, 0f, false);
        fadeBild.CrossFadeAlpha(1.0f, 1.0f, false);

        yield return new WaitForSeconds(1f);

        // Spawning happens one second into the fade, when the overlay has just reached full
        // opacity, so the appearance is hidden.
        endbossManager.SpawnGegner();

        fadeBild.CrossFadeAlpha(0.0f, 1.0f, false);
        cam1.gameObject.SetActive(false);
        // The player camera comes back now, but walking is unlocked only after one more second,
        // once the overlay has faded out.
        spielercam.EnableKamera();

        yield return new WaitForSeconds(1f);

        spieler.laufSperre = false;
    }

    /// <summary>
    /// Relies on Awake for spieler and spielercam, and on fadeBild being active, which StartTalk
    /// ensures. It takes 2+6+1+7+1+2 = 19 seconds from the start to the Menu load request.
    /// </summary>
    public IEnumerator Ende()
    {
        yield return new WaitForSeconds(2f);

        spieler.laufSperre = true;

        cam2.gameObject.SetActive(true);
        spielercam.DisableKamera();

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[80]));

        yield return new WaitForSeconds(6f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[81]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        fadeBild.CrossFadeAlpha(1.0f, 1.0f, false);

        yield return new WaitForSeconds(2f);

        spieler.laufSperre = false;

        spielercam.LadeScene("Menu");
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clears btnText, then appends one character of the formatted string every CanvasAni.textspeed
    /// seconds. An empty string ends at once with empty text.
    /// </summary>
    private IEnumerator PrintText(string s)
    {
        s = TextManager.FormatiereText(s);

        btnText.text = string.Empty;
        int i = 0;

        while (i < s.Length)
        {
            yield return new WaitForSeconds(CanvasAni.textspeed);
            btnText.text = btnText.text + s[i];

            i++;
        };
    }

    /// <summary>
    /// Lerps the alpha of btn's Image and child Text each frame from the colors saved before the
    /// loop. Mathf.Lerp clamps, so a last frame where counter overshoots, for example 0.32 of 0.3,
    /// still gives exactly 0 or 1.
    /// </summary>
    private IEnumerator FadeButton(bool fadeIn, float duration)
    {
        Button button = btn;

        button.gameObject.SetActive(true);

        // Alpha a nd b values depend on whether we are fading in or out
        var counter = 0f;
        float a, b;

        if (fadeIn)
        {
            a = 0f;
            b = 1f;
        }
        else
        {
            a = 1f;
            b = 0f;
        }

        Image buttonImage = button.GetComponent<Image>();
        Text buttonText = button.GetComponentInChildren<Text>();

        if (!button.enabled)
        {
            button.enabled = true;
        }

        if (!buttonImage.enabled)
        {
            buttonImage.enabled = true;
        }

        if (!buttonText.enabled)
        {
            buttonText.enabled = true;
        }

        // Save original colors  
        var buttonColor = buttonImage.color;

        var textColor = buttonText.color;

        var colorBlock = button.colors;

        while (counter < duration)
        {
            counter += Time.deltaTime;

            var alpha = Mathf.Lerp(a, b, counter / duration);

            // Unsupported transition types log an error on every frame of the fade and leave the
            // alpha unchanged.
            if (button.transition == Selectable.Transition.ColorTint || button.transition == Selectable.Transition.None)
            {
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);

                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);

            }
            else if (button.transition == Selectable.Transition.SpriteSwap)
            {
                colorBlock.normalColor = new Color(colorBlock.normalColor.r, colorBlock.normalColor.g,
                    colorBlock.normalColor.b, alpha);
                colorBlock.pressedColor = new Color(colorBlock.pressedColor.r, colorBlock.pressedColor.g,
                    colorBlock.pressedColor.b, alpha);
                colorBlock.highlightedColor = new Color(colorBlock.highlightedColor.r, colorBlock.highlightedColor.g,
                    colorBlock.highlightedColor.b, alpha);
                colorBlock.disabledColor = new Color(colorBlock.disabledColor.r, colorBlock.disabledColor.g,
                    colorBlock.disabledColor.b, alpha);
                button.colors = colorBlock;

                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b,
                    alpha);

                buttonText.color = new Color(textColor.r, textColor.g, textColor.b,
                    alpha);
            }
            else
            {
                Debug.LogError("Button Transition Type not Supported");
            }

            yield return null;
        }

        // A finished fade-out disables the button, Image and Text and hides the GameObject, and
        // the checks at the start of the next call turn them back on.
        if (!fadeIn)
        {
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }
    }
}
