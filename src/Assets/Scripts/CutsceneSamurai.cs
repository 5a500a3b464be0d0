/*
 * Plays a fixed dialogue and then moves to the Training scene. Awake may swap shaders for a low
 * Grafik setting and finds the player camera and player by tag. Start disables that camera, fades
 * fadeBild from opaque to clear over 3 seconds and starts VaterTalk. VaterTalk shows four lines
 * from TextManager.vater through FadeButton and PrintText on the shared btn and btnText. It then
 * fades to opaque, stores Training as startScene in PlayerPrefs and asks the camera to load it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneSamurai : MonoBehaviour
{
    private CameraLook maincam;
    private CharAni spieler;
    public Button btn;
    public Text btnText;
    public RawImage fadeBild;

    private void Awake()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset Grafik counts as below 2 and
        // triggers the shader swap.
        if (PlayerPrefs.GetInt("Grafik") < 2)
        {
            ChangeShader();
        }

        // Both lookups need their tagged objects present at Awake, and Start calls DisableKamera
        // on the result without a null check.
        maincam = GameObject.FindGameObjectWithTag("Spielercam").GetComponent<CameraLook>();
        spieler = GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>();
    }

    // Start is called before the first frame update
    void Start()
    {
        maincam.DisableKamera();

        fadeBild.gameObject.SetActive(true);
        fadeBild.CrossFadeAlpha(0.0f, 3.0f, false);

        StartCoroutine(VaterTalk());
    }

    /// <summary>
    /// From the start of the coroutine: a 4-second wait, then lines held 7, 7, 7 and 6 seconds with
    /// 2-second gaps, then 1 second and a 2-second fade before the load. That is 40 seconds in all.
    /// </summary>
    private IEnumerator VaterTalk()
    {
        yield return new WaitForSeconds(4f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[20]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(2f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[21]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(2f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[22]));

        yield return new WaitForSeconds(7f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(2f);

        StartCoroutine(FadeButton(true, 0.3f));
        StartCoroutine(PrintText(TextManager.vater[23]));

        yield return new WaitForSeconds(6f);

        StartCoroutine(FadeButton(false, 0.3f));

        yield return new WaitForSeconds(1f);

        fadeBild.CrossFadeAlpha(1.0f, 2.0f, false);

        // startScene is written before the 2-second wait and the load request, so it is already
        // stored when the load is asked for.
        PlayerPrefs.SetString("startScene", "Training");

        yield return new WaitForSeconds(2f);

        maincam.LadeScene("Training");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clears btnText, then appends one character of the formatted string every CanvasAni.textspeed
    /// seconds. For example, 60 characters at 0.1 take 6 seconds, inside the 6 to 7 second windows
    /// VaterTalk waits.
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
    /// Lerps the alpha of btn's Image and child Text each frame toward 1 or 0 over duration
    /// seconds, keeping the RGB saved before the loop. Because Mathf.Lerp clamps t, the final frame
    /// reaches the end value exactly.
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

            // ColorTint and None fade the Image and Text directly, SpriteSwap also fades each
            // ColorBlock entry, and any other transition only logs an error each frame.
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

        // After a fade-out the button, Image, Text and GameObject are all turned off, and the next
        // fade-in turns them back on.
        if (!fadeIn)
        {
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps Standard for Mobile/Diffuse on each Renderer that FindObjectsOfType returns, which
    /// covers active objects only. Reading renderer.material gives each renderer its own material
    /// instance, so the swap changes that instance rather than the shared asset.
    /// </summary>
    private void ChangeShader()
    {
        var diffShader = Shader.Find("Mobile/Diffuse");

        var renderers = FindObjectsOfType<Renderer>();

        foreach (var renderer in renderers)
        {
            // The name is compared exactly, so only materials using the shader named Standard are
            // changed.
            if (renderer.material.shader.name.Equals("Standard"))
            {
                renderer.material.shader = diffShader;
            }
        }
    }
}
