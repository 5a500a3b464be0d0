/*
 * Drives the main menu and the first start of Stadt with button clicks and frame waits, asserting
 * on which named objects are active, their texts, PlayerPrefs values, the quality level and the
 * current scene. Stadt registers a builder for the Stadt scene in Host.Scenes, so loading it,
 * directly or from the menu, creates the StadtManager with its benchmark camera, fade images,
 * texts and object groups, while the menu comes from Lade("Menu") without a builder. Saved values
 * set before Lade select which menu branch or benchmark pass a test sees.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;
using static SzenenBau;

public class MenuTests : Spiel
{
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so An reports whether an active object with that
    /// name exists.
    /// </summary>
    static bool An(string name) => GameObject.FindObjectsOfType<Transform>().Any(t => t.name == name);
    static string Text(string name) => Finde<TextMeshProUGUI>(name).text;
    /// <summary>
    /// Shader name of the Haus renderer, used to see which shader set is in use.
    /// </summary>
    static string Shader => Finde<Renderer>("Haus").material.shader.name;

    static void Starte(string name)
    {
        Finde<InputField>("NameInput").text = name;
        Klicke("Starten");
    }

    static void Stadt() => Host.Scenes["Stadt"] = () =>
    {
        Spieler();
        var sm = Spielercam().gameObject.AddComponent<StadtManager>();
        // BenchCam, the fade images and Text3 start inactive, so An turning true shows the
        // StadtManager switched them on.
        sm.benchCam = Inaktiv(Kamera("BenchCam", true).gameObject);
        sm.objects1 = Neu("Objects1");
        sm.objects2 = Neu("Objects2");
        sm.objects3 = Neu("Objects3");
        sm.anmelder = Npc("Turniereintrager", 10, 10, "npc", 46);
        var can = Neu("BenchCanvas");
        can.AddComponent<Canvas>();
        sm.fadeBild = Inaktiv(Neu("FadeBild", can)).AddComponent<RawImage>();
        sm.fadeBild2 = Inaktiv(Neu("FadeBild2", can)).AddComponent<RawImage>();
        sm.text1 = Beschriftung(can, "Text1", null);
        sm.text2 = Beschriftung(can, "Text2", null);
        sm.text3 = Inaktiv(Beschriftung(can, "Text3", null).gameObject).GetComponent<TextMeshProUGUI>();
        Neu("Haus").AddComponent<Renderer>();
    };

    // Job 1: a new game over an old save: texts, credits, the blinking name label, the reset save and the loading screen to Stadt.
    [Fact]
    public void Hauptmenue_NeuesSpielLaedtStadt()
    {
        // Old save values that starting a new game must reset.
        PlayerPrefs.SetString("startScene", "Haus");
        PlayerPrefs.SetInt("zumTurnier", 1);
        PlayerPrefs.SetInt("HP", 2);
        Lade("Menu");
        var texte = Finde<MenuManager>("MenuManager").texte;
        Assert.Equal(TextManager.gui.Take(19), texte.Select(t => t.text));
        Assert.True(An("Weiterspielen") && An("MainCanvas"));
        Assert.False(An("OptionenCanvas") || An("CreditsCanvas") || An("NeuesSpielCanvas2") || An("SchwarzCanvas"));

        Klicke("Optionen");
        Klicke("Credits");
        Assert.True(An("CreditsCanvas"));
        Klicke("CreditsZurueck");
        Assert.True(An("MainCanvas") && !An("CreditsCanvas"));

        Klicke("NeuesSpiel");
        Assert.False(An("MainCanvas"));
        Assert.Equal(TextManager.gui[6], Text("Warnung"));
        // Starten with no name does not start: the NameLabel appears 0.5 s later and the scene
        // stays Menu.
        Klicke("Starten");
        Assert.False(An("NameLabel"));
        Warte(0.5f);
        Assert.True(An("NameLabel"));
        Assert.Equal("Menu", Szene);

        // Cleared so the NotNull check after Starte shows that starting loads the texts again.
        TextManager.vater = null;
        Starte("Kenji");
        Assert.True(An("SchwarzCanvas") && An("Hintergrund") && An("Slider"));
        Assert.Equal("Kenji", PlayerPrefs.GetString("Spielername"));
        Assert.Equal("", PlayerPrefs.GetString("startScene"));
        Assert.Equal(0, PlayerPrefs.GetInt("zumTurnier"));
        Assert.Equal(6, PlayerPrefs.GetInt("HP"));
        Assert.Equal(1, PlayerPrefs.GetInt("Grafik"));
        Assert.NotNull(TextManager.vater);
        var werte = new List<float>();
        // Samples the loading slider once per frame, up to 10 frames, until the scene changes;
        // times 3 and rounded the samples read 0, 1, 2, e.g. 0.34 gives 1.
        for (int i = 0; i < 10 && Szene == "Menu"; i++)
        {
            werte.Add(Finde<Slider>("Slider").value);
            Host.Frame();
        }
        Assert.Equal(new[] { 0, 1, 2 }, werte.Select(v => (int)System.Math.Round(v * 3)));
        Assert.Equal("Stadt", Szene);
    }

    // With a save: Weiterspielen shown and it loads the save, warning shown, slider read and stored; without: none of it.
    [Theory]
    [InlineData("Haus")]
    [InlineData("")]
    public void Menue_MitUndOhneSpielstand(string start)
    {
        bool gespeichert = start != "";
        PlayerPrefs.SetString("startScene", start);
        PlayerPrefs.SetInt("Grafik", 2);
        Lade("Menu");
        Assert.Equal(gespeichert, An("Weiterspielen"));

        Klicke("Optionen");
        var slider = Finde<Slider>("GrafikSlider");
        // The Grafik slider shows the saved 2 only with a save, and 0 without one.
        Assert.Equal(gespeichert ? 2 : 0, slider.value);
        slider.value = 0;
        Klicke("OptionenZurueck");
        // Leaving options stores the slider value only with a save; without one the saved 2 stays.
        Assert.Equal(gespeichert ? 0 : 2, PlayerPrefs.GetInt("Grafik"));

        Klicke("NeuesSpiel");
        Assert.Equal(gespeichert, An("Warnung"));
        Klicke("Zurueck");
        Assert.True(An("MainCanvas") && !An("NeuesSpielCanvas2"));

        if (gespeichert)
        {
            Klicke("Weiterspielen");
            Warte(0.1f);
            Assert.Equal("Haus", Szene);
            // Continuing applies the stored Grafik 0 as quality level 0.
            Assert.Equal(0, QualitySettings.GetQualityLevel());
        }
        else
        {
            Klicke("Beenden");
            Assert.True(Host.Quit);
        }
    }

    // Job 1, Demo: the name screen shows and the new game's first story scene is Graveyard.
    [Fact]
    public void Demo_ErsteSzeneGraveyard()
    {
        Stadt();
        Application.targetFrameRate = 10;
        Lade("Menu");
        Klicke("Demo");
        Assert.True(An("NeuesSpielCanvas2") && !An("Warnung"));
        Starte("Kenji");
        Warte(22);
        Assert.Equal("Graveyard", Szene);
        Assert.Equal("Graveyard", PlayerPrefs.GetString("startScene"));
    }

    // Job 2: first start of Stadt at 10 frames a second: benchmark view, Grafik 0 and quality 0, then the first story scene.
    [Fact]
    public void Grafiktest_ErsterStartLangsam()
    {
        Stadt();
        // At 10 frames a second, with Grafik and quality 1 saved, the first Stadt shows the
        // benchmark view instead of the game GUI.
        Application.targetFrameRate = 10;
        PlayerPrefs.SetString("Spielername", "Kenji");
        PlayerPrefs.SetInt("Grafik", 1);
        QualitySettings.SetQualityLevel(1);
        Lade("Stadt");
        Assert.True(An("BenchCam"));
        Assert.False(An("GuiCanvas"));
        Assert.Equal(TextManager.gui[19], Text("Text1"));
        Assert.Equal(TextManager.gui[21], Text("Text2"));
        Assert.Equal("Mobile/Diffuse", Shader);

        // After 10 s the slow rate yields Grafik 0 and quality level 0.
        Warte(10);
        Assert.Equal(0, PlayerPrefs.GetInt("Grafik"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.True(An("FadeBild"));
        Warte(2.2f);
        Assert.Equal(1, Finde<RawImage>("FadeBild").color.a, 2);
        Assert.True(An("FadeBild2") && An("Text3"));
        Assert.False(An("Objects1") || An("Objects2") || An("Objects3"));
        Assert.Equal(TextManager.gui[22], Text("Text3"));
        // About 10 s after the fade Stadt still shows the loading background, and 0.5 s later the
        // story scene Samurai is loaded and saved.
        Warte(7.8f);
        Assert.Equal("Stadt", Szene);
        Assert.True(An("Hintergrund"));
        Warte(0.5f);
        Assert.Equal("Samurai", Szene);
        Assert.Equal("Samurai", PlayerPrefs.GetString("startScene"));
    }

    // Fast first pass: Stadt reloads for a second pass (Standard shaders kept) whose rate gives Grafik 1 or 2; later starts swap shaders below 2.
    [Theory]
    [InlineData(10, 1, "Mobile/Diffuse")]
    [InlineData(60, 2, "Standard")]
    public void Grafiktest_ZweiterDurchgang(int rate, int grafik, string shader)
    {
        Stadt();
        Lade("Stadt");
        // The first pass at the default rate ends in a Stadt reload with benchmark 1, and the rate
        // for the second pass is set only then.
        Warte(10.2f);
        Assert.Equal("Stadt", Szene);
        Assert.Equal(1, PlayerPrefs.GetInt("benchmark"));
        Application.targetFrameRate = rate;
        Host.Frame();
        Assert.Equal(TextManager.gui[20], Text("Text1"));
        Assert.Equal("Standard", Shader);
        Warte(10.2f);
        // 10 frames a second gives Grafik 1, 60 gives 2.
        Assert.Equal(grafik, PlayerPrefs.GetInt("Grafik"));
        Warte(10.5f);
        Assert.Equal("Samurai", Szene);

        // A later start skips the benchmark, shows GuiCanvas and keeps or swaps shaders by the
        // stored Grafik.
        Lade("Stadt");
        Assert.False(An("BenchCam"));
        Assert.True(An("GuiCanvas"));
        Assert.Equal(shader, Shader);
    }

    // Job 9: Pause stops game time and shows the labelled pause buttons, Fortsetzen resumes, Beenden loads the Menu through the loading screen.
    [Fact]
    public void Pause_FortsetzenUndBeenden()
    {
        Stadt();
        PlayerPrefs.SetInt("benchmark", 2);
        Lade("Stadt");
        Klicke("Pause");
        Assert.Equal(TextManager.gui[23], Text("TextMeshProFortsetzen"));
        Assert.Equal(TextManager.gui[24], Text("TextMeshProBeenden"));
        // Game time stays put over the 1 s wait while paused.
        float t = Time.time;
        Warte(1);
        Assert.Equal(t, Time.time);

        Klicke("TextMeshProFortsetzen");
        Assert.False(An("PauseCanvas"));
        Warte(1);
        Assert.True(Time.time > t + 0.9f);

        Klicke("Pause");
        Klicke("TextMeshProBeenden");
        Assert.True(An("Hintergrund") && An("Slider"));
        // Beenden restores timeScale to 1 before the Menu loads through the loading screen.
        Assert.Equal(1, Time.timeScale);
        Warte(0.1f);
        Assert.Equal("Menu", Szene);
    }
}
