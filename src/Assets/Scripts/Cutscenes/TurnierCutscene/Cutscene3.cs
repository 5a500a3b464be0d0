/*
 * Plays the second tournament scene. Starte fades the screen to black, switches to the cutscene
 * camera behind it, starts the camera animation and shows a king line. RitterSpawn activates the
 * knight and arms a check in Update. When the knight's Animator enters its talk2 state, RitterTalk
 * shows his line once, then fades to black, hides the knight, restores the player camera and
 * reports the end to the TurnierManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static UnityEngine.GraphicsBuffer;

public class Cutscene3 : MonoBehaviour
{
    public Button btn;
    public Text btnText;

    public RawImage fadeBild;

    private Animator kingAni;

    private TurnierCamAni TcamAni;
    public Camera cam1;
    public Camera spielercam;

    public GameObject ritter;
    private Animator ritterAni;

    /// <summary>
    /// Set by RitterSpawn and cleared by Update as the talk starts, so RitterTalk runs once per
    /// spawn.
    /// </summary>
    private bool checkForRitterTalk;


    // Start is called before the first frame update
    void Start()
    {

    }

    public void Starte()
    {
        TcamAni = cam1.gameObject.GetComponent<TurnierCamAni>();
        kingAni = gameObject.GetComponent<Animator>();
        ritterAni = ritter.GetComponent<Animator>();
        checkForRitterTalk = false;

        fadeBild.gameObject.SetActive(true);
        // Duration 0 makes the overlay transparent at once, so the following fade to opaque starts
        // from clear.
        fadeBild.CrossFadeAlpha(0, 0, false);

        StartCoroutine(AnfangWarten());
    }

    IEnumerator AnfangWarten()
    {
        fadeBild.CrossFadeAlpha(1, 2, false);
        yield return new WaitForSeconds(2);
        // The camera switch happens after the 2 s fade, while the screen is fully black.
        cam1.enabled = true;
        spielercam.gameObject.GetComponent<CameraLook>().DisableKamera();
        kingAni.SetInteger("talkModus", 5);

        TcamAni.Starte3();
        yield return new WaitForSeconds(0.5f);
        fadeBild.CrossFadeAlpha(0, 2, false);

        yield return new WaitForSeconds(1);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[7]));
        yield return new WaitForSeconds(7);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame while armed, against the current state of layer 0.
        if (checkForRitterTalk)
        {
            if (ritterAni.GetCurrentAnimatorStateInfo(0).IsName("talk2"))
            {
                checkForRitterTalk = false;
                StartCoroutine(RitterTalk()); 
            }
        }
    }

    /// <summary>
    /// Starte must have run first, since Update then reads ritterAni.
    /// </summary>
    public void RitterSpawn() //Events
    {
        ritter.gameObject.SetActive(true);
        checkForRitterTalk = true;
    }

    /// <summary>
    /// After 7 s of statist 50 and a 1 s gap, the screen fades to black. 3 s later, once the
    /// overlay is opaque, the knight is hidden and the player camera returns as the overlay clears.
    /// </summary>
    IEnumerator RitterTalk()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[50]));
        yield return new WaitForSeconds(7);
        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1);
        fadeBild.CrossFadeAlpha(1, 2, false);

        yield return new WaitForSeconds(3);
        ritter.gameObject.SetActive(false);
        fadeBild.CrossFadeAlpha(0, 2, false);
        spielercam.gameObject.GetComponent<CameraLook>().EnableKamera();
        cam1.enabled = false;
        spielercam.gameObject.GetComponent<TurnierManager>().Cutscene3Ende();
    }

    /// <summary>
    /// Clears the label, then types the formatted line one character every CanvasAni.textspeed
    /// seconds. For example, 30 characters at 0.1 s take 3 s.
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
    /// Fades the image and label alpha from a to b over duration seconds, keeping the RGB read at
    /// the start.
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
            // Lerp clamps t, so a 0.3 s fade ends exactly at b on the first frame where counter
            // reaches 0.3 or more.
            float alpha = Mathf.Lerp(a, b, counter / duration);

            if (button.transition == Selectable.Transition.ColorTint || button.transition == Selectable.Transition.None)
            {
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            }
            else if (button.transition == Selectable.Transition.SpriteSwap)
            {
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

        // A fade-out ends by disabling everything and deactivating the object; a later fade-in
        // turns it all back on.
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
