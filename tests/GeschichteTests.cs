/*
 * Exercises the story flow of dialogue, NPCs and scene changes by building each scene's objects in
 * code, loading them, then driving input and frames while asserting on texts, saved PlayerPrefs
 * values and the current scene. The scene builders Haus, VorStadt and Stadt run as the setup
 * callback of Lade or are registered in Host.Scenes, and they fill the shared fields that the test
 * bodies then read. Talking goes through Tippe, which places the player in front of a component
 * and presses Jump, and Rede, which reads each finished box line and presses Jump until the box
 * closes. Expected lines mostly come from the TextManager lists through Z, so they match the
 * formatted text on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;
using static SzenenBau;
using Object = UnityEngine.Object;

public class GeschichteTests : Spiel
{
    /// <summary>
    /// xUnit creates a new instance for each test, so these fields start empty in every test and
    /// are set only by the scene builders or the test body.
    /// </summary>
    CanvasAni can;
    CharAni spieler;
    Cutscene1 cs;
    GameObject schlaf, spawn;
    StehendInteragieren vaterA, tuer, tor, anmelder;

    /// <summary>
    /// Picks lines of liste by index and runs each through TextManager.FormatiereText, keeping the
    /// given order, so Z(vater, 6, 7) gives two formatted lines; an index past the list's end
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    static List<string> Z(List<string> liste, params int[] i) => i.Select(n => TextManager.FormatiereText(liste[n])).ToList();

    // Full lines that a cutscene's text shows while weiter holds.
    static List<string> Mitlesen(Text t, List<string> v, Func<bool> weiter, float max)
    {
        var l = new List<string>();
        // Runs at most max*60 frames, so max 80 allows 4800 frames, and weiter is checked before
        // each frame, ending the loop as soon as it returns false.
        for (int i = 0; i < max * 60 && weiter(); i++)
        {
            Host.Frame();
            // A text is recorded only when it equals one of the expected lines and differs from
            // the last recorded one, so partly typed text is skipped and a line held over many
            // frames counts once; a line that comes back after another line is recorded again.
            if (v.Contains(t.text) && l.LastOrDefault() != t.text) l.Add(t.text);
        }
        return l;
    }

    /// <summary>
    /// Waits for the box to open, then for each line waits for canWeiter, records btnText and
    /// presses Jump to advance, stopping when the box closes; the test fails if the box never opens
    /// or a line never becomes ready within what Bis allows.
    /// </summary>
    List<string> Rede()
    {
        var z = new List<string>();
        Assert.True(Bis(() => can.textboxAktiv));
        while (can.textboxAktiv)
        {
            Assert.True(Bis(() => can.canWeiter));
            z.Add(can.btnText.text);
            Druecke("Jump");
        }
        return z;
    }

    void Tippe(Component npc)
    {
        // Puts the player 1.5 units before npc on z and lets 0.1 s pass before pressing Jump, the
        // same order RedenMitNpc follows, where the NPC's button shows only once the player has
        // come close.
        spieler.transform.position = npc.transform.position - new Vector3(0, 0, 1.5f);
        Warte(0.1f);
        Druecke("Jump");
    }

    List<string> Sprich(Component npc)
    {
        Tippe(npc);
        return Rede();
    }

    CameraLook Basis()
    {
        // Scene builders must call this, directly or through Mit, before anything reads spieler or
        // can.
        spieler = Spieler();
        var cam = Spielercam();
        can = cam.GetComponentInChildren<CanvasAni>();
        return cam;
    }

    /// <summary>
    /// Adds a component of type T to the player camera created by Basis, so every scene built with
    /// Mit also gets a new player and camera.
    /// </summary>
    T Mit<T>() where T : MonoBehaviour, new() => Basis().gameObject.AddComponent<T>();

    void Haus()
    {
        // HausManager and Cutscene1 are given the same objects where both hold them, such as
        // vaterA and the sleeping player.
        var hm = Mit<HausManager>();
        var v = Neu("Vater", null, "Untagged", 0, 0, 10);
        v.AddComponent<AudioSource>();
        v.AddComponent<Animator>().AddState("argue", 60, null, 0, new ArgueBehaviour());
        cs = hm.cutscene1 = v.AddComponent<Cutscene1>();
        cs.btn = CutsceneUi(out cs.btnText, out cs.fadeBild);
        cs.cam1 = Kamera("Cam1");
        cs.cam2 = Kamera("Cam2");
        cs.cam3 = Kamera("Cam3");
        cs.spielerCam = hm.GetComponent<Camera>();
        cs.equipSound = Neu("Equip").AddComponent<AudioSource>();
        cs.canAni = can;
        vaterA = Npc("Vater_A", 6, 0, "Vater", 6, 7);
        cs.vaterA = hm.vaterA = vaterA.gameObject;
        cs.steuerungCan = Neu("Steuerung").AddComponent<Canvas>();
        cs.spaeterText = Neu("Spaeter", cs.fadeBild.gameObject).AddComponent<Text>();
        cs.text1 = Neu("T1", cs.steuerungCan.gameObject).AddComponent<TextMeshProUGUI>();
        cs.text2 = Neu("T2", cs.steuerungCan.gameObject).AddComponent<TextMeshProUGUI>();
        // schlaf is kept so tests can watch the sleeping player appear and vanish;
        // HausSpaetererBesuch expects it to compare equal to null.
        cs.sleepingPlayer = hm.spielerCutscene = schlaf = Neu("SchlafenderSpieler");
        cs.spieler = spieler.gameObject;
        tuer = Npc("Door", -6, 0, "Door", 0);
    }

    void VorStadt()
    {
        // The spawn is where the player is expected to stand on arriving from the city; the 180
        // degree turn about y is what VorStadtVonDerStadt compares the player's rotation against.
        spawn = Mit<VorStadtManager>().stadtTorSpawn = Neu("StadtTorSpawn", null, "Untagged", 20, 0, 30);
        spawn.transform.rotation = Quaternion.Euler(0, 180, 0);
        tor = Npc("Tor", 20, 34, "Door", 0);
        tuer = Npc("Door", -10, 0, "Door", 0);
    }

    void Stadt()
    {
        Mit<StadtManager>().anmelder = anmelder = Npc("Turniereintrager", 6, 0, "npc", 44, 45, 46);
        tor = Npc("Tor", -6, 0, "Door", 0);
    }

    // Job 8: walk into an NPC, Jump opens the box, the line types out with the name, line by line, then the player walks again.
    [Fact]
    public void RedenMitNpc()
    {
        // The greeting line is expected to contain this saved name.
        PlayerPrefs.SetString("Spielername", "Kenji");
        Zuhoerer zu = null;
        StehendInteragieren npc = null;
        Lade("Dorf", () => { zu = Mit<Zuhoerer>(); npc = Npc("Haendler", 0, 3, "npc", 6, 1); });
        Assert.False(npc.btn.activeSelf);
        // Walks forward from the origin for 0.4 s toward the Haendler at z 3, then stands still so
        // the button can be checked.
        Achsen(0, 1);
        Warte(0.4f);
        Achsen(0, 0);
        Warte(0.2f);
        Assert.True(npc.btn.activeSelf);
        Druecke("Jump");
        Assert.True(can.btn.gameObject.activeSelf);
        Assert.Equal(new[] { "Beginn:Haendler" }, zu.log);
        Warte(0.3f);
        // 0.3 s into the line only 8 to 10 characters show, so it is still typing out.
        Assert.InRange(can.btnText.text.Length, 8, 10);
        Assert.StartsWith(can.btnText.text, "Guten Tag, Kenji.");
        // Forward is held through the whole talk; the unchanged position after Rede shows the box
        // blocks walking, and the later z check shows walking resumes once it closes.
        Achsen(0, 1);
        var p = spieler.transform.position;
        Assert.Equal(new[] { "Guten Tag, Kenji.", TextManager.statist[1] }, Rede());
        Assert.Equal(p, spieler.transform.position);
        Assert.False(can.btn.gameObject.activeSelf);
        Assert.Equal(new[] { "Beginn:Haendler", "Hat:Haendler" }, zu.log);
        Warte(0.3f);
        Assert.True(spieler.transform.position.z > p.z + 0.3f);
    }

    // The highest index of each list exists and rolle picks the list.
    [Theory]
    [InlineData("npc", 81)]
    [InlineData("Vater", 44)]
    [InlineData("King", 21)]
    [InlineData("Door", 3)]
    public void RolleWaehltListe(string rolle, int zeile)
    {
        StehendInteragieren npc = null;
        Lade("Dorf", () => { Mit<Zuhoerer>(); npc = Npc("X", 0, 3, rolle, zeile); });
        // Maps each rolle to the list it is expected to read, so the NPC's spoken line is compared
        // with the entry from the matching list.
        var liste = new Dictionary<string, List<string>> { ["npc"] = TextManager.statist, ["Vater"] = TextManager.vater, ["King"] = TextManager.king, ["Door"] = TextManager.door }[rolle];
        Assert.NotEmpty(liste[zeile]);
        Assert.NotEmpty(TextManager.gui[28]);
        Assert.Equal(Z(liste, zeile), Sprich(npc));
    }

    // A walking NPC goes marker to marker, stands while it talks and walks on.
    [Fact]
    public void LaufenderNpc()
    {
        Zuhoerer zu = null;
        LaufendInteragieren l = null;
        Lade("Dorf", () =>
        {
            zu = Mit<Zuhoerer>();
            // The Wanderer starts at z 5 and its LaufendInteragieren goes between marker M1 at z 8
            // and M2 at z 5.
            var g = Neu("Wanderer", null, "Interactable", 0, 0, 5);
            Box(g, 3);
            Neu("GreenButton", g);
            l = g.AddComponent<LaufendInteragieren>();
            l.zeilenIndices = new List<int> { 2 };
            l.zumSpielerDrehen = true;
            l.reihenfolge = new[] { Neu("M1", null, "Untagged", 0, 0, 8), Neu("M2", null, "Untagged", 0, 0, 5) };
            var a = g.AddComponent<Animator>();
            a.AddState("gehen", 1, null, 1);
            a.AddState("reden");
            // The animator leaves gehen when talkModus rises above 0 and returns at 0, so the
            // NPC's standing and walking follow the talk.
            a.AddTransition("gehen", "reden", x => x.GetInteger("talkModus") > 0);
            a.AddTransition("reden", "gehen", x => x.GetInteger("talkModus") == 0);
        });
        Warte(3.5f);
        // markerCounter 1 means it now heads for M2, and z between 6.5 and 7.5 puts it between the
        // two markers.
        Assert.Equal(1, l.markerCounter);
        Assert.InRange(l.transform.position.z, 6.5f, 7.5f);
        Tippe(l);
        float z = l.transform.position.z;
        Assert.Equal(Z(TextManager.statist, 2), Rede());
        // z taken when the talk starts matches to one decimal after it, so the NPC stood still
        // while talking, and a second later it has moved more than 0.5 toward z 5.
        Assert.Equal(z, l.transform.position.z, 1);
        Assert.Contains("Hat:Wanderer", zu.log);
        Warte(1);
        Assert.True(l.transform.position.z < z - 0.5f);
    }

    // Job 10: the father's cutscene, the player in control, the first talk drops his first line, the door.
    [Fact]
    public void HausErsterBesuch()
    {
        PlayerPrefs.SetString("Spielername", "Kenji");
        Lade("Haus", Haus);
        // Right after loading, the cutscene hides the player, the father NPC and the canvas.
        Assert.False(spieler.gameObject.activeSelf || vaterA.gameObject.activeSelf || can.gameObject.activeSelf);
        Assert.Equal(TextManager.vater[43], cs.spaeterText.text);
        bool schlafend = false;
        var v = Z(TextManager.vater, 0, 1, 2, 3, 4, 5);
        Assert.Equal(v, Mitlesen(cs.btnText, v, () => (schlafend |= schlaf.activeSelf) | PlayerPrefs.GetInt("cutscene1Gezeigt") == 0, 80));
        Assert.True(schlafend && !schlaf.activeSelf && spieler.gameObject.activeSelf && vaterA.gameObject.activeSelf);
        Assert.True(can.gameObject.activeSelf && cs.spielerCam.enabled && !cs.cam3.enabled && !spieler.laufSperre);
        Assert.Equal(0, cs.fadeBild.color.a);
        Assert.Equal(Z(TextManager.vater, 6, 7), Sprich(vaterA));
        Assert.Equal(1, PlayerPrefs.GetInt("mitVaterGeredet"));
        Assert.Equal(Z(TextManager.vater, 7), Sprich(vaterA));
        Tippe(tuer);
        Warte(0.2f);
        Assert.Equal("VorStadt", Szene);
    }

    [Fact]
    public void HausSpaetererBesuch()
    {
        PlayerPrefs.SetInt("cutscene1Gezeigt", 1);
        PlayerPrefs.SetInt("mitVaterGeredet", 1);
        Lade("Haus", Haus);
        // With both flags saved the cutscene is skipped; cs and schlaf compare equal to null,
        // which for Unity objects also holds once they are destroyed.
        Assert.True(cs == null && schlaf == null && spieler.gameObject.activeSelf && can.gameObject.activeSelf);
        Assert.Equal(Z(TextManager.vater, 7), Sprich(vaterA));
    }

    // Job 11 (and Stadt's Tor unregistered): from the city the player stands at the gate; the gate leads back.
    [Fact]
    public void VorStadtVonDerStadt()
    {
        PlayerPrefs.SetInt("benchmark", 2);
        // Registers the VorStadt builder so the gate's scene change can build it, since Lade only
        // builds Stadt.
        Host.Scenes["VorStadt"] = VorStadt;
        Lade("Stadt", Stadt);
        Tippe(tor);
        Warte(0.2f);
        Assert.Equal("VorStadt", Szene);
        // Coming from the city places the player on the spawn's position and rotation, and the
        // static kommtVonStadt reads false afterward.
        Assert.Equal(spawn.transform.position, spieler.transform.position);
        Assert.Equal(spawn.transform.rotation, spieler.transform.rotation);
        Assert.False(VorStadtManager.kommtVonStadt);
        Tippe(tor);
        Warte(0.2f);
        Assert.Equal("Stadt", Szene);
    }

    [Fact]
    public void VorStadtTuerFuehrtNachHaus()
    {
        Lade("VorStadt", VorStadt);
        // Loaded directly rather than from the city, the player stays at the origin instead of the
        // spawn.
        Assert.Equal(Vector3.zero, spieler.transform.position);
        Tippe(tuer);
        Warte(0.2f);
        Assert.Equal("Haus", Szene);
    }

    // Job 12: the Turniereintrager registers the player, then the Tor leads to the tournament.
    [Fact]
    public void StadtAnmeldung()
    {
        PlayerPrefs.SetInt("benchmark", 2);
        PlayerPrefs.SetString("Spielername", "Kenji");
        Lade("Stadt", Stadt);
        Assert.Equal(Z(TextManager.statist, 44, 45, 46), Sprich(anmelder));
        Assert.Equal(1, PlayerPrefs.GetInt("zumTurnier"));
        Assert.Equal("Stadt", PlayerPrefs.GetString("startScene"));
        Assert.Equal(Z(TextManager.statist, 47), Sprich(anmelder));
        Tippe(tor);
        Warte(0.2f);
        Assert.Equal("Turnier", Szene);
        // Passing the gate after registering saves Turnier as startScene.
        Assert.Equal("Turnier", PlayerPrefs.GetString("startScene"));
    }

    [Fact]
    public void StadtSchonAngemeldet()
    {
        PlayerPrefs.SetInt("benchmark", 2);
        PlayerPrefs.SetInt("zumTurnier", 1);
        Lade("Stadt", Stadt);
        Assert.Equal(Z(TextManager.statist, 47), Sprich(anmelder));
    }

    // Job 14: the father's four lines, then Training.
    [Fact]
    public void Samurai()
    {
        PlayerPrefs.SetString("Spielername", "Kenji");
        Text t = null;
        // Builds the scene with only a CutsceneSamurai and its UI, keeping its text for reading.
        Lade("Samurai", () => { var c = Mit<CutsceneSamurai>(); c.btn = CutsceneUi(out c.btnText, out c.fadeBild); t = c.btnText; });
        var v = Z(TextManager.vater, 20, 21, 22, 23);
        Assert.Equal(v, Mitlesen(t, v, () => Szene == "Samurai", 42));
        Assert.Equal("Training", Szene);
        Assert.Equal("Training", PlayerPrefs.GetString("startScene"));
    }

    // Job 15: walk, strike, roll, block, fight the father, the uncle, the talks, then Haus.
    [Fact]
    public void Training()
    {
        PlayerPrefs.SetString("Spielername", "Kenji");
        Lade("Training");
        // Training is loaded without a builder, so can and spieler are looked up from the loaded
        // objects instead of through Basis.
        can = Object.FindObjectsOfType<CanvasAni>()[0];
        spieler = Object.FindObjectsOfType<CharAni>()[0];
        var v = TextManager.vater;
        // Each step performs the taught action and expects the father's next lines: walking, Fire1
        // to strike, Jump while running forward to roll.
        Assert.Equal(Z(v, 24, 26), Rede());
        Achsen(0, 0.5f);
        Warte(0.2f);
        Achsen(0, 0);
        Assert.Equal(Z(v, 27), Rede());
        Druecke("Fire1");
        Assert.Equal(Z(v, 44), Rede());
        Achsen(0, 1);
        Druecke("Jump");
        Achsen(0, 0);
        Assert.Equal(Z(v, 28, 29, 25), Rede());
        Gegner g = null;
        // Waits for an enemy whose button is on, then Jump blocks its strike.
        Assert.True(Bis(() => (g = Object.FindObjectsOfType<Gegner>().FirstOrDefault()) != null && g.buttonOn));
        Druecke("Jump");
        Assert.Equal(Z(v, 30, 31), Rede());
        Assert.True(Bis(() => (g = Object.FindObjectsOfType<Gegner>().FirstOrDefault()) != null && spieler.gegnerListe.Contains(g.gameObject)));
        Assert.Equal("VaterKampf", g.name);
        // Strikes at most 8 times from 1.5 units before the enemy, 1.7 s apart, stopping once
        // leben reaches 0.
        for (int i = 0; i < 8 && g.leben > 0; i++)
        {
            spieler.transform.position = g.transform.position - new Vector3(0, 0, 1.5f);
            Druecke("Fire1");
            Warte(1.7f);
        }
        Assert.Equal(0, g.leben);
        Assert.Equal(Z(v, 32), Rede());
        Assert.Equal(Z(TextManager.statist, 40, 41, 42, 43), Rede());
        Assert.Equal(Z(v, 38, 39, 40, 41, 42), Rede());
        Assert.Equal("Haus", PlayerPrefs.GetString("startScene"));
        Assert.True(Bis(() => Szene == "Haus", 5));
    }
}
