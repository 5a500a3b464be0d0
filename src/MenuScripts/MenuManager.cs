/*
 * Runs the main menu. Awake forces the quality level up for the menu, fills the menu labels from
 * the GUI table in order, and hides Continue when no save exists. The public handlers switch which
 * canvas is visible. Starting or continuing sets the in-game quality from the Grafik preference,
 * resets HP, loads the dialogue text and hands the scene to the loading screen. A save counts as
 * existing when the startScene preference is non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuManager : MonoBehaviour
{
    public static string AnfangsScene = "Samurai";

    public TextMeshProUGUI[] texte;
    public Canvas mainCan, schwarzCan, neuesSpielCan, neuesSpielCan2, optionenCan, creditsCan;
    public InputField nameInput;
    public Slider slider;
    public Ladescreen ladescreen;

    private void Awake()
    {
        // Raises quality to 2 and reloads the menu. On the reload the level is already 2, so this
        // runs only once; LadeScene later drops it to 0 or 1 for play.
        if (QualitySettings.GetQualityLevel() < 2){
            QualitySettings.SetQualityLevel(2);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        }
        TextManager.GuiEinlesen();

        // Label i shows gui[i], so texte must be ordered like the first entries of the GUI table.
        for (int i = 0; i < texte.Length; i++)
            texte[i].text = TextManager.gui[i];

        if(PlayerPrefs.GetString("startScene").Length < 1){ //Kein Spielstand existiert:
            //Nur "Neues Spiel" aktiv, "Weiterspielen" nicht:
            texte[0].gameObject.SetActive(false); //Weiterspielen
        }

        mainCan.gameObject.SetActive(true);
        schwarzCan.gameObject.SetActive(false);
        neuesSpielCan.gameObject.SetActive(false);
        optionenCan.gameObject.SetActive(false);
        creditsCan.gameObject.SetActive(false);
    }

    private void Start()
    {

    }
    private void Update()
    {

    }

    public void Fortfahren()
    {
        StartCoroutine(LadeScene(PlayerPrefs.GetString("startScene")));
    }

    public void NeuesSpiel()
    {
        neuesSpielCan.gameObject.SetActive(true);
        mainCan.gameObject.SetActive(false);
        // neuesSpielCan is shown and then immediately replaced by neuesSpielCan2 in
        // NeuesSpielAnfang.
        NeuesSpielAnfang();
    }

    public void NeuesSpielAnfang() //Buttons
    {
        neuesSpielCan2.gameObject.SetActive(true);
        neuesSpielCan.gameObject.SetActive(false);
        if (PlayerPrefs.GetString("startScene").Length < 1){
            texte[6].gameObject.SetActive(false);
        }
    }

    public void NeuesSpielDemo(){
        neuesSpielCan2.gameObject.SetActive(true);
        neuesSpielCan.gameObject.SetActive(false);
        if (PlayerPrefs.GetString("startScene").Length < 1){
            texte[6].gameObject.SetActive(false);
        }
        // Static, so the demo choice outlasts this menu scene.
        AnfangsScene = "Graveyard";
    }

    public void NeuesSpielStartGame()
    {
        if (nameInput.text.Length == 0){
            StartCoroutine(InputFieldAni());
            return;
        }
        // Wiping all preferences and storing an empty startScene makes LadeScene treat this as a
        // first start and set Grafik to 1.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("Spielername", nameInput.text);
        PlayerPrefs.SetString("startScene", "");
        StartCoroutine(LadeScene("Stadt"));
    }

    IEnumerator InputFieldAni()
    {
        texte[4].gameObject.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        texte[4].gameObject.SetActive(true);
    }

    public void NeuesSpielBack()
    {
        mainCan.gameObject.SetActive(true);
        neuesSpielCan2.gameObject.SetActive(false);
    }

    IEnumerator LadeScene(string s)
    {
        // With no save, Grafik becomes 1, so a fresh game plays at quality 1. Only a stored 0
        // selects level 0.
        if (PlayerPrefs.GetString("startScene").Length == 0){
            PlayerPrefs.SetInt("Grafik", 1);
        }
        if (PlayerPrefs.GetInt("Grafik") == 0){
            QualitySettings.SetQualityLevel(0);
        }else{
            QualitySettings.SetQualityLevel(1);
        }

        schwarzCan.gameObject.SetActive(true);

        PlayerPrefs.SetInt("HP", 6);

        TextManager.DialogeEinlesen();

        // Waiting for the end of the frame lets the black canvas be drawn before the loading
        // screen takes over.
        yield return new WaitForEndOfFrame();
        ladescreen.LadeScene(s);
    }

    public void Optionen()
    {
        optionenCan.gameObject.SetActive(true);
        mainCan.gameObject.SetActive(false);
        // The slider is read from Grafik, and written back in OptionenBack, only when a save
        // exists.
        if (PlayerPrefs.GetString("startScene").Length > 0){ //Spiel war schonmal an
            slider.value = PlayerPrefs.GetInt("Grafik");
        }
    }

    public void OptionenBack(){
        if (PlayerPrefs.GetString("startScene").Length > 0){ //Spiel war schonmal an
            PlayerPrefs.SetInt("Grafik", (int) slider.value);
        }
        mainCan.gameObject.SetActive(true);
        optionenCan.gameObject.SetActive(false);
    }

    public void Credits()
    {
        creditsCan.gameObject.SetActive(true);
        // Credits opens from the options canvas and returns to the main canvas.
        optionenCan.gameObject.SetActive(false);
    }

    public void CreditsBack()
    {
        mainCan.gameObject.SetActive(true);
        creditsCan.gameObject.SetActive(false);
    }

    public void Beenden()
    {
		Application.Quit();
    }
}
