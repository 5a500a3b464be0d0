/*
 * Drives the tournament opening scene. Starte fades the overlay away, switches from the player
 * camera to a cutscene camera and starts its animation. The public Talk methods, KingStartTalk and
 * WeibTeil each start a coroutine that shows TextManager lines in a speech button at fixed times
 * and sets talkModus on the speakers' Animators. Weib1 closes the scene behind a fade to black,
 * restores the player camera and reports the end to the TurnierManager on that camera's object.
 * Starte must run before any talk method, since it fills kingAni and TcamAni.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static UnityEngine.GraphicsBuffer;

public class Cutscene2 : MonoBehaviour
{
    public Button btn;
    public Text btnText;

    public RawImage fadeBild;

    /// <summary>
    /// Read from this object's Animator in Starte; it is null until then.
    /// </summary>
    private Animator kingAni;

    public Animator weibAni;

    public Animator gegner1Ani;
    public Animator gegner2Ani;

    private TurnierCamAni TcamAni;
    public Camera cam1;
    public Camera spielercam;

    /// <summary>
    /// Takes the place of cam1 at quality level 0.
    /// </summary>
    public Camera lowCam;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Starte()
    {
        // The swap must come before the GetComponent below, so that the camera animation is taken
        // from the low-quality camera.
        if(QualitySettings.GetQualityLevel() == 0) { cam1 = lowCam; }
        TcamAni = cam1.gameObject.GetComponent<TurnierCamAni>();
        fadeBild.gameObject.SetActive(true);
        kingAni = gameObject.GetComponent<Animator>();
        fadeBild.CrossFadeAlpha(0, 2, false);

        cam1.enabled = true;
        // Player camera control is turned off here and turned back on only at the end of Weib1.
        spielercam.gameObject.GetComponent<CameraLook>().DisableKamera();

       
        TcamAni.Starte2();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    #region Talk

    /// <summary>
    /// Starts the greeting and sets talkModus 1 in the same frame. KingBegruessung sets it back to
    /// 0 after 4 s, when the first line fades out.
    /// </summary>
    public void KingStartTalk()
    {
        StartCoroutine(KingBegruessung());
        kingAni.SetInteger("talkModus", 1);
    } 
    IEnumerator KingBegruessung()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[0]));
        yield return new WaitForSeconds(4);
        kingAni.SetInteger("talkModus", 0);
        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(2);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[1]));
        yield return new WaitForSeconds(7);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public void Talk2()
    {
        StartCoroutine(King2());
    }
    IEnumerator King2()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[2]));
        yield return new WaitForSeconds(8);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    /// <summary>
    /// Sets talkModus 2 here; King5 sets 3 after 3 s and Talk6 sets 4. Talk2 and Talk4 leave the
    /// value unchanged.
    /// </summary>
    public void Talk3()
    {
        StartCoroutine(King3());
        kingAni.SetInteger("talkModus", 2);
    }
    IEnumerator King3()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[3]));
        yield return new WaitForSeconds(8);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public void Talk4()
    {
        StartCoroutine(King4());
    }
    IEnumerator King4()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[4]));
        yield return new WaitForSeconds(8);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public void Talk5()
    {
        StartCoroutine(King5());
    }
    IEnumerator King5()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[5]));
        yield return new WaitForSeconds(3);
        kingAni.SetInteger("talkModus", 3);
        yield return new WaitForSeconds(5);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public void Talk6()
    {
        StartCoroutine(King6());
        kingAni.SetInteger("talkModus", 4);
    }
    IEnumerator King6()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[6]));
        yield return new WaitForSeconds(8);
        StartCoroutine(FadeButton(false, 0.3f));
    }
    #endregion 

    public void WeibTeil()
    {
        StartCoroutine(Weib1());
    }
    /// <summary>
    /// The woman speaks statist 48 with talkModus 1, switching to 2 when her line ends. After 1 s,
    /// both opponents get talkModus 1 for statist 49.
    /// </summary>
    IEnumerator Weib1()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[48]));
        weibAni.SetInteger("talkModus", 1);
        yield return new WaitForSeconds(7);

        weibAni.SetInteger("talkModus", 2);

        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(1);

        gegner1Ani.SetInteger("talkModus", 1);
        gegner2Ani.SetInteger("talkModus", 1);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[49]));
        yield return new WaitForSeconds(7);
        StartCoroutine(FadeButton(false, 0.3f));
        // The overlay reaches opaque after 2 s, and the 3 s wait holds it black for one more
        // second.
        fadeBild.CrossFadeAlpha(1, 2, false);
        yield return new WaitForSeconds(3);
        // Fading back in starts in the same frame as the camera switch, so the switch happens
        // while the overlay is still opaque.
        fadeBild.CrossFadeAlpha(0, 2, false);
        spielercam.gameObject.GetComponent<CameraLook>().EnableKamera();
        cam1.enabled = false;
        // Hands control back to the TurnierManager on the player camera's object once that camera
        // is active again.
        spielercam.gameObject.GetComponent<TurnierManager>().Cutscene2Ende();
    }



    /// <summary>
    /// Formats the line, clears the label, then adds one character every CanvasAni.textspeed
    /// seconds.
    /// </summary>
    IEnumerator PrintText(string s)
    {
        s = TextManager.FormatiereText(s);

        btnText.text = string.Empty;
        for (int i = 0; i < s.Length; i++)
        {
            yield return new WaitForSeconds(CanvasAni.textspeed);
            btnText.text = btnText.text + s[i];
        }
    }
    /// <summary>
    /// Fades the speech button in or out over duration seconds. Image and label keep their starting
    /// RGB, and only alpha moves from a to b.
    /// </summary>
    IEnumerator FadeButton(bool fadeIn, float duration)
    {
        Button button = btn;
        button.gameObject.SetActive(true);
        float counter = 0f;

        float a, b;
        if (fadeIn) { a = 0; b = 1; }
        else { a = 1; b = 0; }

        Image buttonImage = button.GetComponent<Image>();
        Text buttonText = button.GetComponentInChildren<Text>();

        //if the button is disabled, it will enable it to then fade it in
        if (!button.enabled) { button.enabled = true; }

        if (!buttonImage.enabled) { buttonImage.enabled = true; }

        if (!buttonText.enabled) { buttonText.enabled = true; }

        Color buttonColor = buttonImage.color;
        Color textColor = buttonText.color;
        ColorBlock colorBlock = button.colors;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            // Lerp clamps t to 1, so the last frame lands exactly on b even when counter
            // overshoots duration. With duration 0.3 at 60 fps, the fade takes about 18 frames.
            float alpha = Mathf.Lerp(a, b, counter / duration);

            if (button.transition == Selectable.Transition.ColorTint || button.transition == Selectable.Transition.None)
            {
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            }
            else if (button.transition == Selectable.Transition.SpriteSwap)
            {
                // With SpriteSwap, the state colours in the ColorBlock are faded as well as the
                // image and label.
                colorBlock.normalColor = new Color(colorBlock.normalColor.r, colorBlock.normalColor.g, colorBlock.normalColor.b, alpha);
                colorBlock.pressedColor = new Color(colorBlock.pressedColor.r, colorBlock.pressedColor.g, colorBlock.pressedColor.b, alpha);
                colorBlock.highlightedColor = new Color(colorBlock.highlightedColor.r, colorBlock.highlightedColor.g, colorBlock.highlightedColor.b, alpha);
                colorBlock.disabledColor = new Color(colorBlock.disabledColor.r, colorBlock.disabledColor.g, colorBlock.disabledColor.b, alpha);

                //change image alpha but keep the sprite the same
                button.colors = colorBlock;
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);

            }
            else
            { Debug.LogError("Button Transition Type not Supported"); }

            yield return null;
        }

        // A fade-out disables the image, label and button and deactivates the object. The next
        // FadeButton call reactivates them at its start.
        if (!fadeIn)
        {
            //disable text and image then the button itself
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }
    }
}
