/*
 * Shows an Interagieren's dialogue in the GUI text box. ShowFirstText opens the box and types the
 * current line. Weiter asks the interactable to advance and either types the next line or closes
 * the box, unlocks the player's movement and informs the story manager. canWeiter stays false
 * until a line has finished typing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Die Textbox auf dem GuiCanvas der Spielercam.
/// </summary>
public class CanvasAni : MonoBehaviour
{
    // Sekunden pro Buchstabe
    public static float textspeed = 0.03f;

    public Button btn;
    public Text btnText;
    public bool canWeiter;
    public bool textboxAktiv;
    private Interagieren currentInteractable;

    void Awake()
    {
        btn.gameObject.SetActive(false);
        canWeiter = false;
        textboxAktiv = false;
    }

    public void ShowFirstText(Interagieren interactable)
    {
        currentInteractable = interactable;
        textboxAktiv = true;
        btn.gameObject.SetActive(true);
        StartCoroutine(PrintText(currentInteractable.GetCurrentText()));
    }

    public void Weiter()
    {
        canWeiter = false;
        currentInteractable.ListeLeeren();
        if (!currentInteractable.ListeIstLeer())
        {
            StartCoroutine(PrintText(currentInteractable.GetCurrentText()));
            return;
        }
        btn.gameObject.SetActive(false);
        textboxAktiv = false;
        GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>().laufSperre = false;
        currentInteractable.InformStoryManager();
    }

    IEnumerator PrintText(string s)
    {
        s = TextManager.FormatiereText(s);
        btnText.text = string.Empty;
        for (int i = 0; i < s.Length; i++)
        {
            // Each character waits textspeed first, after the name placeholder has been replaced,
            // so a 20-character line takes about 0.6 s.
            yield return new WaitForSeconds(textspeed);
            btnText.text = btnText.text + s[i];
        }
        canWeiter = true;
    }
}
