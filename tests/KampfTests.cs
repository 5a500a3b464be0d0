/*
 * Checks movement and combat in an Arena scene built in code, where Arena creates the player and
 * camera plus either a DungeonManager or a recording Zuhoerer, and the mehr callback adds the
 * enemies, hearts or ground a test needs before loading finishes. Tests then set axes, press Fire1
 * and Jump and let time pass, reading the player's Animator state and Laufen value, the enemies'
 * leben and flags, the saved HP, the heart images and the camera distance through the small
 * helpers defined first. Timings in the tests are waits in seconds between these inputs and
 * checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ThirdPersonCamera;
using Xunit;

public class KampfTests : Spiel
{
    /// <summary>
    /// ohr true adds a Zuhoerer to record events; otherwise a DungeonManager gets the camera's
    /// AudioSource as music and a FadeBild. mehr runs last inside the builder so its objects exist
    /// at load, and the player is found again afterward by the Spieler tag.
    /// </summary>
    static CharAni Arena(Action mehr = null, bool ohr = false)
    {
        Lade("Arena", () =>
        {
            SzenenBau.Spieler();
            var cam = SzenenBau.Spielercam(0, -4).gameObject;
            if (ohr) cam.AddComponent<Zuhoerer>();
            else
            {
                var d = cam.AddComponent<DungeonManager>();
                d.musik = cam.GetComponent<AudioSource>();
                d.fadeBild = SzenenBau.Neu("FadeBild");
            }
            mehr?.Invoke();
        });
        return GameObject.FindGameObjectWithTag("Spieler").GetComponent<CharAni>();
    }

    static Animator Ani(Component c) => c.GetComponent<Animator>();
    /// <summary>
    /// True when layer 0 of c's animator is currently in the named state.
    /// </summary>
    static bool Im(Component c, string zustand) => Ani(c).GetCurrentAnimatorStateInfo(0).IsName(zustand);
    static int Laufen(CharAni s) => Ani(s).GetInteger("Laufen");
    /// <summary>
    /// Saved heart count; the tests treat 6 as full.
    /// </summary>
    static int HP => PlayerPrefs.GetInt("HP");
    static Texture Herz(int i) => Finde<RawImage>("Herz" + i).texture;
    static float Distanz => Finde<CameraController>("Spielercam").desiredDistance;

    /// <summary>
    /// Axes are set before Fire1, so the strike uses the stick direction held at that moment.
    /// </summary>
    static void Schlage(float h = 0, float v = 0)
    {
        Achsen(h, v);
        Druecke("Fire1");
    }

    // Job 3: the axes relative to the camera give Laufen and the facing; Jump at full tilt rolls; laufSperre stops it all.
    [Fact]
    public void SpielerLaeuftRenntRolltUndStehtGesperrt()
    {
        // The camera is turned 90 degrees about y, so axes act relative to it: horizontal 0.5
        // sends the player toward -z and full backward toward -x.
        var s = Arena(() => Finde<CameraLook>("Spielercam").transform.rotation = Quaternion.Euler(0, 90, 0));
        Achsen(0.5f, 0);
        Warte(0.5f);
        // Laufen is 1 at half tilt, 2 at full tilt, 3 while rolling and 0 when standing.
        Assert.Equal(1, Laufen(s));
        Assert.True(Im(s, "laufen"));
        Assert.True(s.transform.forward.z < -0.99f && s.transform.position.z < -0.5f);
        Achsen(0, -1);
        Warte(0.5f);
        Assert.Equal(2, Laufen(s));
        Assert.True(Im(s, "rennen") && s.transform.forward.x < -0.99f);
        Druecke("Jump");
        Host.Frame();
        Assert.Equal(3, Laufen(s));
        Assert.True(Im(s, "rollen"));
        // With laufSperre set, Jump neither rolls nor moves the player, who falls back to stehen.
        s.laufSperre = true;
        Warte(0.7f);
        var wo = s.transform.position;
        Druecke("Jump");
        Warte(0.5f);
        Assert.Equal(0, Laufen(s));
        Assert.True(Im(s, "stehen"));
        Assert.Equal(wo, s.transform.position);
    }

    // Roll fix: 0.6 s after a roll the axes set Laufen 0, 1 or 2 again, and a second roll is possible.
    [Theory]
    [InlineData(0, 0, 0)]
    [InlineData(0.5f, 0, 1)]
    [InlineData(0, 1, 2)]
    public void NachDerRolleGeltenDieAchsenWieder(float h, float v, int laufen)
    {
        var s = Arena();
        Achsen(1, 0);
        Druecke("Jump");
        Assert.Equal(3, Laufen(s));
        // New axes are set during the roll: at 0.3 s Laufen still reads 3, and by 0.7 s it has
        // switched to the value those axes give.
        Achsen(h, v);
        Warte(0.3f);
        Assert.Equal(3, Laufen(s));
        Warte(0.4f);
        Assert.Equal(laufen, Laufen(s));
        Assert.False(Im(s, "rollen"));
        Achsen(0, 1);
        Druecke("Jump");
        Assert.Equal(3, Laufen(s));
    }

    // Job 4: Fire1 draws sword and shield, then strikes the enemy nearest the walking line; Jump sheathes only with no enemy near.
    [Fact]
    public void SchwertZiehenSchlagenUndEinstecken()
    {
        Gegner l = null, r = null;
        // The two enemies stand at x -3 and 3, both at z 4, with 5 leben each.
        var s = Arena(() => { l = SzenenBau.Feind("Links", -3, 4, 5); r = SzenenBau.Feind("Rechts", 3, 4, 5); });
        var schwert = s.schwertArmed.GetComponent<BoxCollider>();
        Druecke("Fire1");
        Warte(1);
        Assert.True(s.schwertArmed.activeSelf && s.schildArmed.activeSelf);
        Assert.False(s.schwertUnarmed.activeSelf || s.schildUnarmed.activeSelf);
        Assert.Equal(2, s.gegnerListe.Count);
        Schlage(1, 0.3f);
        Warte(0.3f);
        Assert.True(Im(s, "schlag") && s.inCombo && schwert.enabled);
        Assert.Equal(1, s.schlagNr);
        Assert.Same(r.gameObject, s.currentTarget);
        // Rechts is chosen as target and the player faces it; from the origin to (3, 4) the
        // direction is (0.6, 0.8), hence forward.x 0.6.
        Assert.Equal(0.6f, s.transform.forward.x, 1);
        Warte(0.8f);
        // Rechts drops from 5 to 4 while Links keeps 5, and the strike carries the player forward
        // and to the right.
        Assert.Equal((4, 5), (r.leben, l.leben));
        Assert.True(s.transform.position.x > 0.5f && s.transform.position.z > 0.5f);
        Achsen(0, 0);
        Warte(0.6f);
        Assert.False(Im(s, "schlag") || s.inCombo || schwert.enabled);
        // Jump with enemies listed keeps the sword drawn; moved 30 units away, the list is empty
        // after one frame and Jump then sheathes.
        Druecke("Jump");
        Warte(0.6f);
        Assert.True(s.schwertArmed.activeSelf);
        s.transform.position = new Vector3(0, 0, -30);
        Host.Frame();
        Assert.Empty(s.gegnerListe);
        Druecke("Jump");
        Warte(0.6f);
        Assert.True(s.schwertUnarmed.activeSelf && s.schildUnarmed.activeSelf);
        Assert.False(s.schwertArmed.activeSelf || s.schildArmed.activeSelf);
    }

    // Job 5: an enemy comes into the player's list, strikes with its button shown, is hit twice, dies, drops a heart and is gone.
    [Fact]
    public void GegnerKommtSchlaegtWirdBesiegtUndLaesstEinHerz()
    {
        Gegner g = null;
        var s = Arena(() => g = SzenenBau.Feind("Ork", 0, 6, 2), true);
        var knopf = g.transform.Find("GreenButton").gameObject;
        var follow = Finde<Follow>("Spielercam");
        Host.Frame();
        Assert.Contains(g.gameObject, s.gegnerListe);
        // With an enemy listed the camera sits at distance 6 tilted -0.5; after it dies both
        // return to 4 and 0.
        Assert.Equal((6f, -0.5f), (Distanz, follow.tiltVector.y));
        Assert.False(knopf.activeSelf);
        Druecke("Fire1");
        Warte(3);
        Assert.False(knopf.activeSelf);
        Assert.True(Bis(() => g.buttonOn, 10));
        Assert.True(knopf.activeSelf);
        // Runs up to 300 frames until the enemy's weapon collider is enabled, the point at which
        // its strike can hit.
        for (int i = 0; i < 300 && !g.waffeCol.enabled; i++) Host.Frame();
        Assert.True(Im(g, "schlagen"));
        Host.Frame();
        // One heart lost from 6.
        Assert.Equal(5, HP);
        Schlage();
        Warte(0.5f);
        Assert.Equal(1, g.leben);
        Assert.True(Im(g, "getroffen"));
        Assert.True(g.GetComponent<AudioSource>().isPlaying);
        // Waits 1.2 s so the enemy has left getroffen before the second strike.
        Warte(1.2f);
        Schlage();
        Warte(0.5f);
        Assert.Equal(0, g.leben);
        Assert.True(Im(g, "tot"));
        Assert.Empty(s.gegnerListe);
        Assert.Equal((4f, 0f), (Distanz, follow.tiltVector.y));
        Assert.Equal(new[] { "Hat:Ork" }, Finde<Zuhoerer>("Spielercam").log);
        Warte(2);
        // Within 2 s the dead enemy's object is destroyed, which Unity's == reports as null.
        Assert.True(g == null);
        Assert.Equal(5, HP);
        // Walking forward picks up the dropped heart, raising HP from 5 to 6 and playing the herz
        // clip.
        Achsen(0, 0.5f);
        Warte(1);
        Assert.Equal(6, HP);
        Assert.Equal("herz", s.GetComponent<AudioSource>().clip.name);
    }

    // Job 6: Jump while the enemy shows its button blocks: its strike breaks off, it staggers, the block sounds, the player is held.
    [Fact]
    public void BlockBrichtDenAngriffAb()
    {
        Gegner g = null, h = null;
        var s = Arena(() => { g = SzenenBau.Feind("Ork", 0, 6, 3); h = SzenenBau.Feind("Wache", -4, 4, 3); });
        Druecke("Fire1");
        // Runs up to 600 frames until both enemies show their buttons.
        for (int i = 0; i < 600 && !(g.buttonOn && h.buttonOn); i++) Host.Frame();
        Druecke("Jump");
        Assert.True(s.isBlocking);
        // The block clears both enemies' buttons and strike flags at once and turns the player to
        // +z, toward the Ork at (0, 6).
        Assert.False(g.buttonOn || h.buttonOn || g.waffeCol.enabled || Ani(g).GetBool("schlagen") || Ani(h).GetBool("schlagen"));
        Assert.Equal(1, s.transform.forward.z, 2);
        Warte(0.1f);
        Assert.True(Im(s, "block") && s.laufSperre);
        Warte(0.3f);
        // Only the Ork staggers, and the block costs it no leben.
        Assert.True(Im(g, "getroffen") && !Im(h, "getroffen"));
        Assert.Equal(3, g.leben);
        var audi = s.GetComponent<AudioSource>();
        Assert.True(audi.isPlaying && audi.clip.name == "block");
        Warte(0.5f);
        Assert.False(s.isBlocking || s.laufSperre);
        Assert.Equal(6, HP);
    }

    // Each enemy near the player waits half to all of 4 s per enemy in the player's list before it strikes: two wait at least 4 s.
    [Fact]
    public void ZweiGegnerWartenLaengerAufIhrenSchlag()
    {
        Gegner g = null, h = null;
        var s = Arena(() => { g = SzenenBau.Feind("Ork", 0, 6, 3); h = SzenenBau.Feind("Wache", -4, 4, 3); });
        var nah = new Dictionary<Gegner, float>();
        for (int i = 0; i < 600 && !(g.buttonOn || h.buttonOn); i++)
        {
            Host.Frame();
            foreach (var x in new[] { g, h })
            {
                // Records the first time each enemy comes within 3 units of the player.
                if (!nah.ContainsKey(x) && Vector3.Distance(x.transform.position, s.transform.position) < 3) nah[x] = Time.time;
            }
        }
        // Two enemies are listed, so the striker's wait is between 2 × 2 = 4 and 2 × 4 = 8
        // seconds.
        Assert.InRange(Time.time - nah[g.buttonOn ? g : h], 4, 8);
    }

    /// <summary>
    /// A box of size 1 tagged Herz at the given z, for the player to walk into.
    /// </summary>
    static GameObject Herzstueck(float z) => SzenenBau.Box(SzenenBau.Neu("Herz", null, "Herz", 0, 0, z), 1).gameObject;

    // Job 7: an enemy's weapon costs a heart, a heart picked up gives it back, the Abgrund kills and the Menu loads 5 s later.
    [Fact]
    public void HerzVerlorenAufgesammeltUndInDenAbgrund()
    {
        Gegner g = null;
        GameObject herz = null;
        var s = Arena(() =>
        {
            g = SzenenBau.Feind("Ork", 0, 6, 1);
            // The heart lies behind the player at z -2.5 and the Abgrund further back at z -6, so
            // walking backward reaches both in turn.
            herz = Herzstueck(-2.5f);
            SzenenBau.Box(SzenenBau.Neu("Abgrund", null, "Abgrund", 0, -1, -6), 2);
        });
        Assert.True(Bis(() => g.buttonOn, 10));
        // Runs up to 300 frames until the Ork's strike has taken a heart.
        for (int i = 0; i < 300 && HP == 6; i++) Host.Frame();
        Assert.Equal(5, HP);
        // The lost heart's image turns Schwarz while the rest stay Rot.
        Assert.Same(SzenenBau.Schwarz, Herz(6));
        Assert.Same(SzenenBau.Rot, Herz(5));
        var audi = s.GetComponent<AudioSource>();
        Assert.Equal("hit", audi.clip.name);
        Achsen(0, -0.5f);
        Warte(1.5f);
        Assert.Equal(6, HP);
        Assert.Same(SzenenBau.Rot, Herz(6));
        Assert.Equal("herz", audi.clip.name);
        Assert.True(herz == null);
        // By then the player has reached the Abgrund: HP 0, every heart black, tot state and
        // walking locked.
        Warte(2);
        Assert.Equal(0, HP);
        Assert.All(GameObject.FindGameObjectsWithTag("HerzLeiste"), h => Assert.Same(SzenenBau.Schwarz, h.GetComponent<RawImage>().texture));
        Assert.True(Im(s, "tot") && s.laufSperre);
        // Still in the Arena at 4.5 s after dying, and the Menu by 5.1 s.
        Warte(4.5f);
        Assert.Equal("Arena", Szene);
        Warte(0.6f);
        Assert.Equal("Menu", Szene);
    }

    // A struck enemy blocks by its blockWahrscheinlichkeit: the block clip and the player 'geblockt', or it loses leben.
    [Theory]
    [InlineData(100, true)]
    [InlineData(0, false)]
    public void GegnerBlocktNachWahrscheinlichkeit(int wahrscheinlichkeit, bool blockt)
    {
        Gegner g = null;
        // The fifth Feind argument sets the Ork's blockWahrscheinlichkeit; per the data, 100 makes
        // it block and 0 does not.
        var s = Arena(() => g = SzenenBau.Feind("Ork", 0, 6, 3, wahrscheinlichkeit));
        Druecke("Fire1");
        Warte(1.5f);
        Schlage(0, 1);
        Warte(0.3f);
        Assert.Equal(blockt, g.isBlocking);
        Assert.Equal(blockt, Im(g, "blocken"));
        Warte(0.9f);
        // A blocked strike keeps leben at 3, a landed one leaves 2.
        Assert.Equal(blockt ? 3 : 2, g.leben);
        Assert.Equal(blockt, g.GetComponent<AudioSource>().clip.name == "block");
        Assert.Equal(blockt, Ani(s).GetBool("geblockt"));
        Achsen(0, 0);
        Warte(0.6f);
        Assert.False(g.isBlocking);
    }

    // Picking up a heart at six hearts keeps six.
    [Fact]
    public void HoechstensSechsHerzen()
    {
        GameObject herz = null;
        // The heart at z 1.5 is walked into with HP already at 6.
        var s = Arena(() => herz = Herzstueck(1.5f));
        Achsen(0, 0.5f);
        Warte(1);
        Assert.True(herz == null);
        Assert.Equal(6, HP);
        Assert.Equal("herz", s.GetComponent<AudioSource>().clip.name);
        Assert.All(GameObject.FindGameObjectsWithTag("HerzLeiste"), h => Assert.Same(SzenenBau.Rot, h.GetComponent<RawImage>().texture));
    }

    // The last heart lost to an enemy's weapon: the player dies and the Menu loads 5 s later.
    [Fact]
    public void LetztesHerzVerlorenFuehrtZumMenu()
    {
        // Starts with one heart, so the first hit is the last.
        PlayerPrefs.SetInt("HP", 1);
        Gegner g = null;
        var s = Arena(() => g = SzenenBau.Feind("Ork", 0, 6, 1));
        Assert.True(Bis(() => g.buttonOn, 10));
        for (int i = 0; i < 300 && HP == 1; i++) Host.Frame();
        Assert.Equal(0, HP);
        Assert.Same(SzenenBau.Schwarz, Herz(1));
        Host.Frame();
        Assert.True(Im(s, "tot") && s.laufSperre);
        Warte(5.1f);
        Assert.Equal("Menu", Szene);
    }

    // Hearts shown on entering a scene follow the saved HP.
    [Fact]
    public void HerzenZeigenDieGespeichertenLeben()
    {
        PlayerPrefs.SetInt("HP", 4);
        Arena();
        Assert.Same(SzenenBau.Rot, Herz(4));
        Assert.Same(SzenenBau.Schwarz, Herz(5));
    }

    // CameraLook: an enemy coming switches to kampfDistanz, the player running off (over 10 m) back to normalDistanz.
    [Fact]
    public void KameraDistanzFolgtDemKommenUndGehenDerGegner()
    {
        var s = Arena(() =>
        {
            SzenenBau.Feind("Ork", 0, 6, 1);
            var cam = Finde<CameraLook>("Spielercam");
            // Distances differ from the 6 and 4 seen elsewhere, so the checks show these fields
            // are the ones in use.
            cam.kampfDistanz = 7;
            cam.normalDistanz = 3;
        });
        Host.Frame();
        Assert.Equal(7, Distanz);
        // Running backward, the Ork stays listed and the distance 7 after 1.5 s; after another 1.5
        // s the list is empty and the distance is back to 3.
        Achsen(0, -1);
        Warte(1.5f);
        Assert.Single(s.gegnerListe);
        Assert.Equal(7, Distanz);
        Warte(1.5f);
        Assert.Empty(s.gegnerListe);
        Assert.Equal(3, Distanz);
    }
}
