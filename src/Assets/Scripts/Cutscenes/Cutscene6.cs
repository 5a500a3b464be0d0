/*
 * Runs a scripted graveyard scene. On start it fades a full-screen overlay away and sets the
 * camera animator, and at the lowest quality level it moves three characters to fixed positions
 * after 14 seconds. A trigger collision stops the walking animations, and public coroutines show
 * timed king and statist lines in one speech button. Each line fades the button in, types the text
 * character by character and fades the button out. CutsceneEnde fades to black, removes the son
 * object and hands control to the graveyard manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using static UnityEngine.GraphicsBuffer;

public class Cutscene6 : MonoBehaviour
{
    public Animator guardAni;
    public Animator spielerAni;
    public Animator kingAni;

    public Button btn;
    public Text btnText;

    /// <summary>
    /// Full-screen overlay: alpha 1 covers the scene and alpha 0 reveals it. It is changed only
    /// through CrossFadeAlpha.
    /// </summary>
    public RawImage fadeBild;

    public GameObject sohn;

    public GameObject cam3;
    public GameObject cam3Low;

    public GraveyardManager gravemanager;

    private void Awake() //lowcam
    {
        // This runs in Awake so that Start, which animates cam3, already uses the low-quality
        // camera at quality level 0.
        if (QualitySettings.GetQualityLevel() == 0) { cam3 = cam3Low; }
    }

    // Start is called before the first frame update
    void Start()
    {
        fadeBild.gameObject.SetActive(true); fadeBild.CrossFadeAlpha(0, 2, false);
        cam3.GetComponent<Animator>().SetInteger("ani", 4);

        if (QualitySettings.GetQualityLevel() == 0) { StartCoroutine(LowQualitySkip()); }
    }
    System.Collections.IEnumerator LowQualitySkip()
    {
        // After 14 seconds, and only at quality level 0, this object, the player and the guard are
        // placed directly at hard-coded world positions.
        yield return new WaitForSeconds(14);
        gameObject.transform.position = new Vector3(-1.017f, 4.05f, -26.9f);
        spielerAni.gameObject.transform.position = new Vector3(-2.005f, 4.04f, -26.87f);
        guardAni.gameObject.transform.position = new Vector3(-1.578f, 4.04f, -24.59f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter(Collider other)
    {
        // Matches by object name. The trigger is then destroyed, so the stop flags are set only
        // once.
        if (other.gameObject.name.Equals("cut6Trigger"))
        {
            kingAni.SetBool("stop2", true); spielerAni.SetBool("stop", true); guardAni.SetBool("stop", true);
            Destroy(other.gameObject);
        }
    }

    public IEnumerator KingTalk1()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[15]));
        yield return new WaitForSeconds(3.5f);
        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(2);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[16]));
        yield return new WaitForSeconds(7f);
        StartCoroutine(FadeButton(false, 0.3f));
    }
    public IEnumerator KingTalk2()
    {
        yield return new WaitForSeconds(1);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[17]));
        yield return new WaitForSeconds(4f);
        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(1);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[18]));
        yield return new WaitForSeconds(3.5f);
        StartCoroutine(FadeButton(false, 0.3f));
        yield return new WaitForSeconds(1);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[19]));
        yield return new WaitForSeconds(3.5f);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public IEnumerator SohnTalk1()
    {
        // Switches the king to the talk2 animation before the son's line, statist 54, is shown.
        kingAni.SetBool("talk2", true);
        yield return new WaitForSeconds(1);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[54]));
        yield return new WaitForSeconds(4);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public IEnumerator KingTalk3()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[20]));
        yield return new WaitForSeconds(5);
        StartCoroutine(FadeButton(false, 0.3f));
    }

    public IEnumerator SohnTalk2()
    {
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[55]));
        yield return new WaitForSeconds(3.5f);

        // Only 0.5 s separates this fade-out from the next fade-in, so the second line follows
        // almost at once.
        StartCoroutine(FadeButton(false, 0.3f)); 
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[56]));

        yield return new WaitForSeconds(7.5f);
        StartCoroutine(FadeButton(false, 0.3f));  
    }

    /// <summary>
    /// Starts three things in the same frame: a 5 s fade of the overlay to opaque, the king's last
    /// line, and WirklichEnde. WirklichEnde's 5 s wait matches the fade, so the son is removed once
    /// the screen is black.
    /// </summary>
    public void CutsceneEnde()
    {
        fadeBild.CrossFadeAlpha(1, 5, false);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[21]));

        StartCoroutine(WirklichEnde());
    }
    IEnumerator WirklichEnde()
    {
        yield return new WaitForSeconds(5);
        Destroy(sohn.gameObject);
        yield return new WaitForSeconds(1);
        // Reached 6 s after CutsceneEnde, one second after the overlay became fully opaque.
        gravemanager.Cutscene6Ende();
    }
    /// <summary>
    /// Formats the string, clears the label, then appends one character every CanvasAni.textspeed
    /// seconds. For example, a 40-character line at 0.05 s per character takes 2 s. An empty string
    /// leaves the label blank.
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
    /// Fades the speech button's image and label between alpha 0 and 1 over duration seconds. Their
    /// RGB stays as it was when the fade began.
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
        if (!button.enabled) {button.enabled = true;}

        if (!buttonImage.enabled) {buttonImage.enabled = true;}

        if (!buttonText.enabled) {buttonText.enabled = true;}

        Color buttonColor = buttonImage.color;
        Color textColor = buttonText.color;
        ColorBlock colorBlock = button.colors;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            // counter / duration can pass 1 on the last frame, but Mathf.Lerp clamps t, so alpha
            // ends exactly at b. Example: with duration 0.3, a counter of 0.15 gives alpha 0.5 on
            // a fade-in.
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

        // Only a fade-out hides the button; a fade-in leaves it active and enabled.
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
