/*
 * Tests the cutscenes of the tournament, graveyard and end boss scenes. Each test passes a builder
 * to Lade, which creates the scene's objects in code, then steps frames and checks which cameras,
 * figures, texts, music and scene are current at each stage. The builders store the objects they
 * create in the instance fields, so a field can only be read after Lade has run its builder. The
 * Bis override records each crowd cheer seen while waiting, and Zeigt waits for the given dialogue
 * lines one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SzenenBau;
using static TextManager;

public class CutsceneTests : Spiel
{
    Text t;
    Camera cam1, lowCam;
    CharAni sp;
    GameObject cam, ritter, wache, sense, kingMitte, sohn, voll, cam3, cam3Low, koerper;
    Gegner[] r1, r2, skel;
    Animator zuschauer;
    /// <summary>
    /// Numbers 1 to 6 of the cheer states seen so far; it is filled only by this class's Bis, and
    /// so also while Zeigt and Besiege wait.
    /// </summary>
    readonly HashSet<int> jubel = new HashSet<int>();
    readonly AudioClip lied = new AudioClip("kampflied", 0), m2 = new AudioClip("music2", 0), m3 = new AudioClip("music3", 9);

    /// <summary>
    /// Set before every test because Zeigt compares against FormatiereText, which puts the stored
    /// player name in place of the name placeholder.
    /// </summary>
    public CutsceneTests() => PlayerPrefs.SetString("Spielername", "Kenji");

    // As Spiel.Bis, noting each frame which cheer the crowd plays.
    new bool Bis(Func<bool> c, float max = 30) => Spiel.Bis(() =>
    {
        // Unity's bool conversion of the Animator ends the scan while the crowd is null or
        // destroyed, which is the case in every scene except the tournament; n runs from jubeln1
        // to jubeln6.
        for (int n = 1; zuschauer && n < 7; n++)
            if (zuschauer.GetCurrentAnimatorStateInfo(0).IsName("jubeln" + n)) jubel.Add(n);
        return c();
    }, max);

    void Zeigt(params string[] zeilen)
    {
        // The lines must appear in the given order; a line that is not shown within the default 30
        // s fails with the expected line as the message.
        foreach (var z in zeilen) Assert.True(Bis(() => t.text == FormatiereText(z)), z);
    }

    // The player's sword strikes the enemies placed beside him.
    void Besiege(params Gegner[] gs)
    {
        // If the sword is not drawn, the first Fire1 press is spent on drawing it, with 0.6 s for
        // that to finish before the strike.
        if (!sp.schwertArmed.activeSelf)
        {
            Druecke("Fire1");
            Warte(.6f);
        }
        // Enemies are lined up along x from the player: index 0 at +1.5, index 1 at -1.5, index 2
        // at -4.5. One strike must then destroy them all within 5 s, which the destroyed-object
        // comparison with null detects.
        for (int i = 0; i < gs.Length; i++) gs[i].transform.position = sp.transform.position + new Vector3(1.5f - 3 * i, 0, 0);
        Druecke("Fire1");
        Assert.True(Bis(() => gs.All(g => g == null), 5));
    }

    static Gegner K(string n)
    {
        // The enemy starts inactive, and the tests wait until the scene's scripts switch it on.
        var g = Feind(n, 0, 8, 1);
        Inaktiv(g.gameObject);
        return g;
    }

    /// <summary>
    /// Keeps the order of the enemies, so runde1, runde2 and the skeleton line up with r1, r2 and
    /// skel.
    /// </summary>
    static GameObject[] Go(Gegner[] gs) => gs.Select(g => g.gameObject).ToArray();

    /// <summary>
    /// True while the player camera renders; the tests use it to tell gameplay apart from a
    /// cutscene camera.
    /// </summary>
    bool CamAn => cam.GetComponent<Camera>().enabled;

    void Turnier()
    {
        sp = Spieler();
        var look = Spielercam();
        cam = look.gameObject;
        var tm = cam.AddComponent<TurnierManager>();
        var btn = CutsceneUi(out t, out var fade);
        var king = Neu("King", null, "Untagged", 0, 0, 20);
        var ka = king.AddComponent<Animator>();
        ka.AddState("idle");
        // Entered from idle only when talkModus is 7; it lasts 3 s, fires FadeOut, Ende and FadeIn
        // at .1, .7 and .75 in that order, then goes on to kampf.
        ka.AddState("wache", 3, "kampf").Event(.1f, "FadeOut").Event(.7f, "Ende").Event(.75f, "FadeIn");
        ka.AddState("kampf");
        ka.AddTransition("idle", "wache", a => a.GetInteger("talkModus") == 7);
        var c2 = tm.cutscene2 = king.AddComponent<Cutscene2>();
        tm.cutscene3 = king.AddComponent<Cutscene3>();
        tm.cutscene4 = king.AddComponent<Cutscene4>();
        cam1 = TurnierCam("Cam1", tm);
        c2.lowCam = lowCam = TurnierCam("LowCam", tm);
        // dynamic lets one loop set the same field names on three unrelated cutscene types; a
        // missing field fails only at run time.
        foreach (dynamic c in new MonoBehaviour[] { c2, tm.cutscene3, tm.cutscene4 })
        {
            c.btn = btn;
            c.btnText = t;
            c.fadeBild = fade;
            c.cam1 = cam1;
            c.spielercam = look.GetComponent<Camera>();
        }
        c2.weibAni = Neu("Weib").AddComponent<Animator>();
        c2.gegner1Ani = Neu("Gegner1Figur").AddComponent<Animator>();
        c2.gegner2Ani = Neu("Gegner2Figur").AddComponent<Animator>();
        // The knight starts inactive. The test expects it to be active after statist[50] and
        // inactive again once round two starts; its kommen state lasts 2 s and then goes to talk2.
        var ra = (tm.cutscene3.ritter = ritter = Inaktiv(Neu("Ritter"))).AddComponent<Animator>();
        ra.AddState("kommen", 2, "talk2");
        ra.AddState("talk2");
        tm.cutscene4.guardIdle = wache = Neu("Wache");
        tm.runde1 = Go(r1 = new[] { K("Gegner1"), K("Gegner2") });
        tm.runde2 = Go(r2 = new[] { K("RitterKampf") });
        tm.cutscene4.guardSkeleton = Go(skel = new[] { K("Skelett") })[0];
        tm.kampflied = lied;
        zuschauer = Neu("Zuschauer").AddComponent<Animator>();
        // The crowd rests in jubeln, and each cheer state jubeln1 to jubeln6 plays for 1 s and
        // then returns there.
        zuschauer.AddState("jubeln", 1, null, 0, new CheerBehaviour());
        for (int n = 1; n < 7; n++)
        {
            // k copies n so that each condition compares with its own number; a condition
            // capturing n would compare with 7, its value after the loop.
            int k = n;
            zuschauer.AddState("jubeln" + k, 1, "jubeln");
            zuschauer.AddTransition("jubeln", "jubeln" + k, a => a.GetInteger("cheerModus") == k);
        }
    }

    static Camera TurnierCam(string name, TurnierManager tm)
    {
        var c = Kamera(name);
        var an = c.gameObject.AddComponent<Animation>();
        // l[i - 1] is the length of clip cami, so cam5, for example, lasts 14.
        float[] l = { 1, 1, 1, 1, 14, 8.5f, 8.5f, 8.5f, 8.5f, 8.5f, 19, 14, 9, 4 };
        for (int i = 1; i < 15; i++) an.AddClip(new AnimationClip("cam" + i, l[i - 1]), "cam" + i);
        // Both cameras get the same three cutscenes.
        var ta = c.gameObject.AddComponent<TurnierCamAni>();
        ta.cut2 = tm.cutscene2;
        ta.cut3 = tm.cutscene3;
        ta.cut4 = tm.cutscene4;
        return c;
    }

    [Fact]
    public void Turnier_EroeffnungDreiRundenUndSkelettBisGraveyard()
    {
        Lade("Turnier", Turnier);
        Assert.True(cam1.enabled);
        Assert.False(lowCam.enabled || CamAn);
        Zeigt(king[0], king[1], king[2], king[3], king[4], king[5], king[6], statist[48], statist[49]);
        Assert.True(Bis(() => r1[1].gameObject.activeSelf));
        // During a round the player camera renders instead of Cam1, and round two's enemy is still
        // inactive.
        Assert.True(CamAn && !cam1.enabled && !r2[0].gameObject.activeSelf);
        Besiege(r1);
        Zeigt(king[7]);
        Assert.True(cam1.enabled && !CamAn);
        Zeigt(statist[50]);
        Assert.True(ritter.activeSelf);
        Assert.True(Bis(() => r2[0].gameObject.activeSelf));
        Assert.True(CamAn && !ritter.activeSelf);
        Besiege(r2);
        Zeigt(king[8]);
        Assert.False(wache.activeSelf || skel[0].gameObject.activeSelf);
        Assert.True(Bis(() => skel[0].gameObject.activeSelf));
        var audi = cam.GetComponent<AudioSource>();
        Assert.True(audi.clip == lied && audi.isPlaying);
        // After the skeleton appears, the player camera has to take over within 5 s.
        Assert.True(Bis(() => CamAn && !cam1.enabled, 5));
        Besiege(skel);
        // Defeating the skeleton must load Graveyard within 1 s and store it as startScene.
        Assert.True(Bis(() => Szene == "Graveyard", 1));
        Assert.Equal("Graveyard", PlayerPrefs.GetString("startScene"));
        // At least three different cheers must have played over the whole tournament.
        Assert.True(jubel.Count > 2);
    }

    [Fact]
    public void Turnier_NiedrigeQualitaet_EroeffnungMitLowCam()
    {
        // At quality level 0 the opening uses LowCam instead of Cam1.
        QualitySettings.SetQualityLevel(0);
        Lade("Turnier", Turnier);
        Assert.True(lowCam.enabled && !cam1.enabled);
        Zeigt(king[0]);
    }

    void Graveyard()
    {
        sp = Spieler();
        cam = Spielercam().gameObject;
        var gm = cam.AddComponent<GraveyardManager>();
        var btn = CutsceneUi(out t, out var fade);
        var c5 = Neu("Cutscene5").AddComponent<Cutscene5>();
        var start = Kamera("Cam1", true);
        var an = start.gameObject.AddComponent<Animation>();
        foreach (var n in new[] { "graveyardCam", "graveyardCamLow" }) an.AddClip(new AnimationClip(n, 4), n);
        start.gameObject.AddComponent<StartCamGraveyard>().cut5 = c5;
        var anis = new Animator[8];
        for (int i = 0; i < 8; i++)
        {
            // Eight figures stand 2 m apart going back along z, with King at z 0 and Figur7 at z
            // -14; each walks until its "stop" bool is set.
            var f = anis[i] = Neu(i == 0 ? "King" : "Figur" + i, null, "Untagged", 10, 0, -2 * i).AddComponent<Animator>();
            f.AddState("gehen", 1, null, 1);
            f.AddState("stehen");
            f.AddTransition("gehen", "stehen", a => a.GetBool("stop"));
        }
        Box(anis[0].gameObject, 1);
        // The stop object stands at z 24, ahead of the procession.
        var stop = Neu("StopWalking", null, "Untagged", 10, 0, 24);
        Box(stop, 1);
        stop.AddComponent<StopWalking>().cut5 = c5;
        kingMitte = Neu("KingMitte");
        var c6 = kingMitte.AddComponent<Cutscene6>();
        c6.kingAni = kingMitte.AddComponent<Animator>();
        c5.anis = anis;
        c5.cam1 = start;
        c5.cam2 = Kamera("Cam2");
        c5.cam3 = (gm.cam3 = c6.cam3 = cam3 = Cam3("Cam3", c6)).GetComponent<Camera>();
        c5.cam3Low = (c6.cam3Low = cam3Low = Cam3("Cam3Low", c6)).GetComponent<Camera>();
        c5.sensemann = sense = Inaktiv(Neu("Sensemann"));
        foreach (dynamic c in new MonoBehaviour[] { c5, c6 })
        {
            c.btn = btn;
            c.btnText = t;
            c.fadeBild = fade;
            c.gravemanager = gm;
        }
        gm.fadeBild = fade;
        gm.kingAnfang = anis[0].gameObject;
        gm.spielerAnfang = anis[1].gameObject;
        gm.guardAnfang = anis[7].gameObject;
        gm.kingMitte = kingMitte;
        gm.spielerMitte = (c6.spielerAni = Neu("SpielerMitte").AddComponent<Animator>()).gameObject;
        gm.guardMitte = (c6.guardAni = Neu("WacheMitte").AddComponent<Animator>()).gameObject;
        gm.kingEnde = Neu("KingEnde");
        gm.guardEnde = Neu("WacheEnde");
        // Koerper and Schwertgurt are children of the player; the test expects Koerper to be
        // inactive at the start and active again at the end.
        gm.spielerChild1 = koerper = Neu("Koerper", sp.gameObject);
        gm.spielerChild2 = Neu("Schwertgurt", sp.gameObject);
        c6.sohn = sohn = Inaktiv(Neu("Sohn"));
        gm.music2 = m2;
        gm.music3 = m3;
        voll = gm.vollversionCan = Inaktiv(Neu("VollversionCanvas"));
        gm.text1 = Beschriftung(voll, "Titel", null);
        gm.text2 = Beschriftung(voll, "Text2", null);
        gm.text3 = Beschriftung(voll, "Text3", null);
        gm.text4 = Beschriftung(voll, "MehrErfahren", gm.MehrErfahren);
        Knopf(voll, "Beenden", gm.Beenden);
        // The test later puts the player at x -10 and presses Jump here, which opens the
        // full-version canvas.
        Npc("ZumDungeon", -10, 0, "Door", 0);
    }

    // A cutscene camera whose Animator goes on through graveCam3Ani1..3 by "ani", then from 4 through 7..12 to the end picture.
    static GameObject Cam3(string name, Cutscene6 c6)
    {
        var c = Kamera(name, true);
        var a = c.GetComponent<Animator>();
        for (int k = 0; k < 4; k++)
        {
            // n copies k for the same reason as in the crowd loop.
            int n = k;
            a.AddState("graveCam3Ani" + n);
            if (n > 0) a.AddTransition("graveCam3Ani" + (n - 1), "graveCam3Ani" + n, x => x.GetInteger("ani") == n);
        }
        // l[i - 7] is the length of state i, so graveCam3Ani7 lasts 14 and graveCam3Ani12 lasts
        // 12.
        float[] l = { 14, 14.5f, 1, 5.5f, 5.5f, 12 };
        for (int i = 7; i < 13; i++) a.AddState("graveCam3Ani" + i, l[i - 7], i < 12 ? "graveCam3Ani" + (i + 1) : "graveCam3Endbild");
        a.AddState("graveCam3Endbild");
        // Only ani equal to 4 leads from the third state into the timed chain 7 to 12.
        a.AddTransition("graveCam3Ani3", "graveCam3Ani7", x => x.GetInteger("ani") == 4);
        c.gameObject.AddComponent<cam3Ani>().cut6 = c6;
        // Returned inactive; the test expects the camera to be active once the Sensemann appears
        // and destroyed at the end.
        return Inaktiv(c.gameObject);
    }

    [Fact]
    public void Graveyard_ProzessionSensemannKoenigUndSohnDannVollversion()
    {
        Lade("Graveyard", Graveyard);
        var audi = cam.GetComponent<AudioSource>();
        Assert.True(Finde<Animation>("Cam1").IsPlaying("graveyardCam"));
        // At the start the music does not loop; at low quality it does.
        Assert.False(CamAn || kingMitte.activeSelf || koerper.activeSelf || audi.loop);
        Zeigt(king[11], king[12], statist[52]);
        Assert.True(sense.activeSelf && cam3.activeSelf);
        Zeigt(king[13], statist[53], king[14]);
        Assert.True(Bis(() => kingMitte.activeSelf));
        Assert.True(audi.clip == m2 && audi.isPlaying && !sense.activeSelf);
        Zeigt(king[15], king[16], king[17], king[18], king[19], statist[54]);
        Assert.True(sohn.activeSelf);
        Zeigt(king[20], statist[55], statist[56], king[21]);
        Assert.True(Bis(() => CamAn, 10));
        // By the end the cutscene camera and the son are destroyed, and the player's body is shown
        // again.
        Assert.True(cam3 == null && sohn == null && koerper.activeSelf && !kingMitte.activeSelf);
        Assert.True(audi.clip == m3 && audi.loop && audi.isPlaying);
        sp.transform.position = new Vector3(-10, 0, 0);
        Warte(.1f);
        Druecke("Jump");
        Assert.True(voll.activeSelf);
        Assert.Equal(gui.GetRange(25, 4), UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Select(x => x.text));
        Klicke("MehrErfahren");
        // ausgabe holds the printed output, so the button's OpenURL call can be checked there.
        Assert.Contains("OpenURL: market://details?id=com.example.fullgame", ausgabe);
        Klicke("Beenden");
        Assert.False(voll.activeSelf);
        Assert.True(Bis(() => Szene == "Menu", 1));
    }

    [Fact]
    public void Graveyard_NiedrigeQualitaet_LowKamerasUndMusikSchleife()
    {
        // Low quality switches the opening clip, makes the music loop from the start and uses
        // Cam3Low in place of Cam3.
        QualitySettings.SetQualityLevel(0);
        Lade("Graveyard", Graveyard);
        Assert.True(Finde<Animation>("Cam1").IsPlaying("graveyardCamLow"));
        Assert.True(cam.GetComponent<AudioSource>().loop);
        Assert.True(Bis(() => sense.activeSelf));
        Assert.True(cam3Low.activeSelf && !cam3.activeSelf);
        Zeigt(statist[53], king[15]);
    }

    [Fact]
    public void Endboss_CutsceneGegnerLetzteWorteMenu()
    {
        Camera k1 = null, k2 = null;
        GameObject sitzt = null;
        Gegner[] g = null;
        Lade("Endboss", () =>
        {
            sp = Spieler();
            cam = Spielercam().gameObject;
            var dm = cam.AddComponent<DungeonManager>();
            dm.musik = cam.GetComponent<AudioSource>();
            dm.fadeBild = Inaktiv(Neu("DungeonFade"));
            var btn = CutsceneUi(out t, out var fade);
            var e = Neu("Endboss", null, "Untagged", 2.5f, 0, 10);
            Box(e, 2);
            var eb = e.AddComponent<Endbossmanager>();
            var c7 = e.AddComponent<Cutscene7>();
            c7.btn = btn;
            c7.btnText = t;
            c7.fadeBild = fade;
            c7.endbossManager = eb;
            c7.cam1 = k1 = Kamera("Cam1", true);
            c7.cam2 = k2 = Kamera("Cam2", true);
            // Both cutscene cameras stay inactive until the player reaches the boss.
            Inaktiv(k1.gameObject);
            Inaktiv(k2.gameObject);
            eb.skeletonSitzt = sitzt = Neu("SkelettSitzt");
            eb.gegner = Go(g = new[] { K("Skelett1"), K("Skelett2") });
        });
        // After 1 s with the player away from the boss, the cutscene must not have started.
        Warte(1);
        Assert.False(k1.gameObject.activeSelf);
        sp.transform.position = new Vector3(2.5f, 0, 10);
        Warte(.1f);
        Assert.True(k1.gameObject.activeSelf && !CamAn && sp.laufSperre);
        Zeigt(statist[79]);
        Assert.True(Bis(() => !sp.laufSperre));
        Assert.True(CamAn && !k1.gameObject.activeSelf && !sitzt.activeSelf && g[1].gameObject.activeSelf);
        // The second skeleton is moved far off so the strike hits only the first; the 3 s wait
        // then shows that Cam2 stays off while one enemy is left.
        g[1].transform.position = new Vector3(50, 0, 50);
        Besiege(g[0]);
        Warte(3);
        Assert.False(k2.gameObject.activeSelf);
        Besiege(g[1]);
        // Only once both enemies are gone does the last scene begin, locking the player's movement
        // until the menu loads.
        Zeigt(statist[80]);
        Assert.True(k2.gameObject.activeSelf && !CamAn && sp.laufSperre);
        Zeigt(statist[81]);
        Assert.True(Bis(() => Szene == "Menu"));
    }
}
