using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Cutscene4 : MonoBehaviour {

    public Button btn;
    public Text btnText;

    public RawImage fadeBild;
    /// <summary>
    /// Its talkModus integer selects the talk animation: 6 during the opening and 7 when the
    /// skeleton appears.
    /// </summary>
    private Animator kingAni;

    private TurnierCamAni TcamAni;
    public Camera cam1;

    public Camera spielercam;

    public GameObject guardIdle;
    public GameObject guardSkeleton;

	// Use this for initialization
	void Start () {
	}

    public void Starte()
    {
        TcamAni = cam1.gameObject.GetComponent<TurnierCamAni>();
        kingAni = gameObject.GetComponent<Animator>();
        fadeBild.gameObject.SetActive(true);
        // A zero duration makes the overlay fully transparent at once, so the fade in AnfangWarten
        // starts from clear and not from the image's previous alpha.
        fadeBild.CrossFadeAlpha(0f, 0f,false);
        guardIdle.gameObject.SetActive(false);
        StartCoroutine(AnfangWarten());
    }

    IEnumerator AnfangWarten()
    {
        // The screen is fully black after the 2 s wait, so the camera swap that follows is hidden.
        fadeBild.CrossFadeAlpha(1, 2,false);
        yield return new WaitForSeconds(2);
        cam1.enabled = true;
        // Look control of the player camera is switched off while cam1 renders; Ende switches it
        // back on.
        spielercam.gameObject.GetComponent<CameraLook>().DisableKamera();
        TcamAni.Starte4();
        yield return new WaitForSeconds(.25f);
        kingAni.SetInteger("talkModus", 6);
        
        yield return new WaitForSeconds(.25f);
        fadeBild.CrossFadeAlpha(0,2,false);
        // Only 1 s of the 2 s fade-in is awaited, so the button starts appearing while the picture
        // is still clearing.
        yield return new WaitForSeconds(1);

        StartCoroutine(FadeButton(true,.3f));
        StartCoroutine(PrintText(TextManager.king[8]));

        // The button fades out 5 s after its fade-in starts, whether or not PrintText has finished
        // typing.
        yield return new WaitForSeconds(5f);
        StartCoroutine(FadeButton(false, .3f));

    }

    /// <summary>
    /// TurnierCamAni.Update calls this once the cam14 clip is playing, and its one-shot flag limits
    /// that to a single call.
    /// </summary>
    public void SkeletSpawn()
    {
        kingAni.SetInteger("talkModus", 7);
        guardSkeleton.gameObject.SetActive(true);
        spielercam.gameObject.GetComponent<TurnierManager>().WechselKampflied();
    }

    public IEnumerator Ende()
    {
        // Waiting for the end of the frame lets the current frame finish rendering through cam1
        // before the player camera takes over.
        yield return new WaitForEndOfFrame();
        spielercam.gameObject.GetComponent<CameraLook>().EnableKamera();
        cam1.enabled = false;
    }

    public void FadeOut()
    {
        fadeBild.CrossFadeAlpha(1, 2, false);
    }

    public void FadeIn()
    {
        fadeBild.CrossFadeAlpha(0, 2, false);
    }

    // Update is called once per frame
    void Update () {
	
	}
    /// <summary>
    /// Reveals the formatted text one character at a time, waiting CanvasAni.textspeed before each
    /// character; for example, 40 characters at 0.05 s take 2 s.
    /// </summary>
    IEnumerator PrintText(string s)
    {
        s = TextManager.FormatiereText(s);
        btnText.text = string.Empty;
        for (int i = 0; i < s.Length; ++i)
        {
            yield return new WaitForSeconds(CanvasAni.textspeed);
            btnText.text += s[i];
        }
    }

    /// <summary>
    /// Fades the button's image and text alpha from 0 to 1 (fadeIn) or from 1 to 0 over duration
    /// seconds, keeping their original RGB. After a fade-out, the button's components are disabled
    /// and its object is deactivated.
    /// </summary>
    IEnumerator FadeButton(bool fadeIn, float duration)
    {
        Button button = btn;
        button.gameObject.SetActive(true);
        float counter = 0f;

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

        // Hier wird der Button, das Image und der Text ausgelesen
        Image buttonImage = button.GetComponent<Image>();
        Text buttonText = button.GetComponentInChildren<Text>();

        // A previous fade-out switched these components off, so they must be enabled again or the
        // fade-in would animate invisible parts.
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

        // Hier wird die ursprüngliche Farbe ausgelesen
        Color buttonColor = buttonImage.color;
        Color textColor = buttonText.color;
        ColorBlock colorBlock = button.colors;

        // Hier findet der Fade je nach Parametern statt
        while (counter < duration)
        {
            counter += Time.deltaTime;
            // Lerp clamps its factor, so when counter overshoots duration on the last frame the
            // result is still exactly b. With duration 0.3 at 60 fps, this loop runs about 18
            // frames.
            float alpha = Mathf.Lerp(a, b, counter / duration);
            if (button.transition == Selectable.Transition.ColorTint || button.transition == Selectable.Transition.None)
            {
                // Fade direkt an Bild und Text anlegen
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            }
            else if (button.transition == Selectable.Transition.SpriteSwap)
            {
                // Fade an ColorBlock, Bild und Text anlegen
                colorBlock.normalColor = new Color(colorBlock.normalColor.r, colorBlock.normalColor.g, colorBlock.normalColor.b, alpha);
                colorBlock.pressedColor = new Color(colorBlock.pressedColor.r, colorBlock.pressedColor.g, colorBlock.pressedColor.b, alpha);
                colorBlock.highlightedColor = new Color(colorBlock.highlightedColor.r, colorBlock.highlightedColor.g, colorBlock.highlightedColor.b, alpha);
                colorBlock.disabledColor = new Color(colorBlock.disabledColor.r, colorBlock.disabledColor.g, colorBlock.disabledColor.b, alpha);
                // ColorBlock is a struct, so the edited copy only takes effect once it is assigned
                // back to button.colors.
                button.colors = colorBlock;
                buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, alpha);
                buttonText.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
            }
            else
            {
                Debug.LogError("Button Transition Type not Supported");
            }
            yield return null;
        }
        // If duration is 0 or less, the loop is skipped: a fade-in leaves the original alpha, and
        // a fade-out still hides the button at once.
        if (!fadeIn)
        {
            buttonImage.enabled = false;
            buttonText.enabled = false;
            button.enabled = false;
            button.gameObject.SetActive(false);
        }

    }
}
