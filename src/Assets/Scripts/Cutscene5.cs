/*
 * Runs a scripted scene in two calls. Start fades the overlay out. Starte switches from cam1 to
 * cam2 and shows two timed lines. StopWalking sets stop on every animator in anis and runs a
 * longer sequence. That sequence swaps to cam3, shows sensemann, steps cam3's Animator through
 * states 1 to 3, fades to opaque and calls gravemanager.Cutscene5Ende. Each dialogue line works
 * the same way: FadeButton fades btn in, PrintText types the line into btnText, and after a fixed
 * wait FadeButton fades it out. All coroutines share btn, btnText and fadeBild, and only the fixed
 * waits separate consecutive lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cutscene5 : MonoBehaviour
{
    public Camera cam1, cam2, cam3, cam3Low;
    public Button btn;
    public Text btnText;
    public RawImage fadeBild;
    public Animator[] anis;
    public GameObject sensemann;
    public GraveyardManager gravemanager;

    private void Awake()
    {
        // This runs in Awake, so every later use of cam3, including its activation and the
        // Animator lookup in SensemannStart, targets cam3Low at quality level 0.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            cam3 = cam3Low;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The overlay is activated and faded from its current alpha to fully transparent over 2
        // seconds, revealing the scene.
        fadeBild.gameObject.SetActive(true);
        fadeBild.CrossFadeAlpha(0.0f, 2.0f, false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Starte()
    {
        cam2.enabled = true;
        // The whole cam1 GameObject is destroyed, not just disabled, so cam1 must not be used
        // after this call.
        Destroy(cam1.gameObject);

        StartCoroutine(Laufweg());
    }

    /// <summary>
    /// Shows king[11] and then king[12], each for 7 seconds with a 1-second gap, for 1+7+1+7 = 16
    /// seconds in all.
    /// </summary>
    private IEnumerator Laufweg()
    {
        yield return new WaitForSeconds(1f);
        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[11]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[12]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));
    }

    /// <summary>
    /// Clears btnText, then appends one character of the formatted string every CanvasAni.textspeed
    /// seconds. For example, a 100-character line at a textspeed of 0.05 takes 5 seconds, which
    /// fits the 7-second windows the callers wait. An empty string leaves the text empty and ends
    /// at once.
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

    public void StopWalking()
    {
        // SensemannStart later drives indices 0 and 7 directly, so anis must hold at least 8
        // entries.
        for (int i = 0; i < anis.Length; i++)
        {
            anis[i].SetBool("stop", true);
        }

        StartCoroutine(SensemannStart());
    }

    private IEnumerator SensemannStart()
    {
        yield return new WaitForSeconds(1.5f);

        cam3.gameObject.SetActive(true);
        cam2.enabled = false;
        sensemann.gameObject.SetActive(true);

        yield return new WaitForSeconds(2f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[52]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(0.5f);

        // cam3 must carry an Animator, since its integer parameter ani is stepped to 1, 2 and 3
        // between the following lines.
        Animator cam3Ani = cam3.gameObject.GetComponent<Animator>();

        cam3Ani.SetInteger("ani", 1);
        anis[0].SetBool("talk", true);

        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[13]));

        yield return new WaitForSeconds(8f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        cam3Ani.SetInteger("ani", 2);

        yield return new WaitForSeconds(1f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.statist[53]));

        yield return new WaitForSeconds(9f);
        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        cam3Ani.SetInteger("ani", 3);

        anis[0].SetBool("turn", true);

        yield return new WaitForSeconds(1f);

        anis[7].SetBool("turn2", true);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.king[14]));

        yield return new WaitForSeconds(8f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        // Fades to opaque over 2 seconds, then waits 3 seconds so the screen is fully covered
        // before sensemann is hidden and control passes to gravemanager.
        fadeBild.CrossFadeAlpha(1.0f, 2.0f, false);

        yield return new WaitForSeconds(3f);

        sensemann.gameObject.SetActive(false);

        gravemanager.Cutscene5Ende();
    }

    /// <summary>
    /// Lerps the alpha of btn's Image and child Text once per frame over duration seconds, keeping
    /// the RGB read before the loop. Mathf.Lerp clamps t, so with duration 0.3 and 0.1-second
    /// frames the alpha runs about 0.33, 0.67 and 1.0, and an overshooting last frame still lands
    /// exactly on the end value.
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

        // The button, its Image and its Text are re-enabled here because a previous fade-out
        // disabled all three.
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

            // ColorTint and None fade the Image and Text directly, and SpriteSwap also fades each
            // ColorBlock entry. Any other transition logs an error on every frame and changes no
            // alpha.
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

        // A finished fade-out disables everything and hides the GameObject, and the enable checks
        // at the start of the next call undo this.
        if (!fadeIn)
        {
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }
    }
}
