// The host's part: builds a scene's objects as its Unity scene file would hold them, with the Animator
// states, transitions and events and the camera clips the scripts expect. The example and the tests use it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using ThirdPersonCamera;

/// <summary>
/// Menu and Training run inside Host.Load while Building is true, so no Awake runs until the whole
/// layout exists. Fields written after AddComponent, such as CanvasAni.btn, are therefore set
/// before Awake reads them.
/// </summary>
public static class SzenenBau
{
    /// <summary>
    /// Both are shared by every scene built here; the player's rot and the six hearts start with
    /// the same Rot instance.
    /// </summary>
    public static readonly Texture Rot = new Texture { name = "rot" }, Schwarz = new Texture { name = "schwarz" };

    public static void Registrieren()
    {
        // Must run before Host.Load of Menu or Training; without an entry, Load logs a message and
        // leaves the scene empty.
        Host.Scenes["Menu"] = Menu;
        Host.Scenes["Training"] = Training;
    }

    /// <summary>
    /// The offset is added to the parent's current position, so Mitte at (0, 0.5, 0) under an enemy
    /// at (5, 0, 7) lands at (5, 0.5, 7). The parent is set first, so later parent moves carry the
    /// child.
    /// </summary>
    public static GameObject Neu(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Returns its argument so it can wrap a Neu call inline. Objects deactivated during building
    /// are skipped when Building ends and get Awake only once activated.
    /// </summary>
    public static GameObject Inaktiv(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Cube of edge size, always a trigger: the player's body uses 1, its armed sword 3, an enemy
    /// weapon 2.5 and NPCs 3.
    /// </summary>
    public static BoxCollider Box(GameObject g, float size)
    {
        var b = g.AddComponent<BoxCollider>();
        b.size = Vector3.one * size;
        b.isTrigger = true;
        return b;
    }

    /// <summary>
    /// Only the Camera component follows aktiv; the object stays active. Training passes true and
    /// deactivates the object instead.
    /// </summary>
    public static Camera Kamera(string name, bool aktiv = false)
    {
        var c = Neu(name).AddComponent<Camera>();
        c.gameObject.AddComponent<Animator>();
        c.enabled = aktiv;
        return c;
    }

    // The player (tag Spieler) with sword and shield, armed and unarmed.
    public static CharAni Spieler(float x = 0, float z = 0)
    {
        // CameraLook and CanvasAni find the player by this tag; with several players, the first
        // one created wins.
        var g = Neu("Spieler", null, "Spieler", x, 0, z);
        Box(g, 1);
        g.AddComponent<AudioSource>();
        var ch = g.AddComponent<CharAni>();
        ch.schwertArmed = Neu("SchwertArmed", g, "Spielerwaffe");
        Box(ch.schwertArmed, 3);
        ch.schwertUnarmed = Neu("SchwertUnarmed", g);
        // The armed sword starts active and the armed shield inactive; ziehen and einstecken below
        // read only the armed sword's activeSelf.
        ch.schildArmed = Inaktiv(Neu("SchildArmed", g));
        ch.schildUnarmed = Neu("SchildUnarmed", g);
        ch.rot = Rot;
        ch.schwarz = Schwarz;
        ch.herz = new AudioClip("herz", 1);
        ch.hit = new AudioClip("hit", 1);
        ch.block = new AudioClip("block", 1);

        var ani = g.AddComponent<Animator>();
        ani.AddState("stehen");
        ani.AddState("laufen", 1, null, 1.5f);
        ani.AddState("rennen", 1, null, 4);
        ani.AddState("rollen", 0.6f, null, 5);
        ani.AddState("ziehen", 0.5f, "stehen", 0, new SchwertArmed(), new SchildArmed());
        ani.AddState("einstecken", 0.5f, "stehen", 0, new SchwertArmed(), new SchildArmed());
        ani.AddState("schlag", 1.6f, "stehen", 0, new SchlagBehaviour())
            .Event(0.1f, "StarteSchlagenRechts").Event(0.35f, "GegnerSperreEntfernen").Event(0.38f, "StarteSchlagenLinks");
        ani.AddState("block", 0.8f, "stehen").Event(0.05f, "StartBlock").Event(0.95f, "EndBlock");
        ani.AddState("tot", 2);
        // True only in stehen, laufen or rennen, so every guarded transition waits for one of
        // these and rolling, striking, drawing and sheathing are not cut short. The tot and block
        // transitions are unguarded and can interrupt any state.
        System.Func<Animator, bool> frei = a => a.GetCurrentAnimatorStateInfo(0).IsName("stehen")
            || a.GetCurrentAnimatorStateInfo(0).IsName("laufen") || a.GetCurrentAnimatorStateInfo(0).IsName("rennen");
        ani.AddTransition(null, "tot", a => a.GetBool("tot"));
        ani.AddTransition(null, "block", a => a.GetBool("blocken"));
        // Laufen 0, 1 and 2 select stehen, laufen and rennen through the loop below; 3 selects
        // rollen, which lasts until Laufen drops below 3.
        ani.AddTransition(null, "rollen", a => frei(a) && a.GetInteger("Laufen") == 3);
        ani.AddTransition(null, "schlag", a => frei(a) && a.GetBool("armed") && a.GetInteger("schlagen") > 0);
        ani.AddTransition(null, "ziehen", a => frei(a) && a.GetBool("armed") && !ch.schwertArmed.activeSelf);
        ani.AddTransition(null, "einstecken", a => frei(a) && !a.GetBool("armed") && ch.schwertArmed.activeSelf);
        ani.AddTransition("rollen", "stehen", a => a.GetInteger("Laufen") < 3);
        string[] lauf = { "stehen", "laufen", "rennen" };
        for (int i = 0; i < 3; i++)
        {
            // Copy for the lambda; capturing i would make all three conditions compare with 3, its
            // value after the loop, so none would fire.
            int n = i;
            ani.AddTransition(null, lauf[n], a => frei(a) && a.GetInteger("Laufen") == n);
        }
        return ch;
    }

    // The player camera (tag Spielercam) with its GUI canvas: text box, six hearts, pause button; the pause canvas and the loading screen.
    public static CameraLook Spielercam(float x = 0, float z = 4)
    {
        // BlockLogik finds the RaetselManager by this tag, and Training adds its TrainingManager
        // here. In Training the camera stands at (78, 2, -66), 4 in z from the player.
        var cam = Neu("Spielercam", null, "Spielercam", x, 2, z);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<Follow>();
        // The radius CameraLook.SetzeCam multiplies its direction by.
        cam.AddComponent<CameraController>().desiredDistance = 4;
        var look = cam.AddComponent<CameraLook>();
        // CameraLook.SetKamera toggles only children with this tag; the untagged pause canvas
        // keeps its state.
        var gui = Neu("GuiCanvas", cam, "GuiCanvas");
        gui.AddComponent<Canvas>();
        var canAni = gui.AddComponent<CanvasAni>();
        // Filled before CanvasAni's Awake, which hides btn.
        canAni.btn = TextBox(gui, out canAni.btnText);
        for (int i = 1; i <= 6; i++)
        {
            Neu("Herz" + i, gui, "HerzLeiste").AddComponent<RawImage>().texture = Rot;
        }
        Knopf(gui, "Pause").gameObject.AddComponent<PauseButtons>();
        // Stays inactive until Pausieren, so its buttons' PauseButtons wake only then.
        look.pauseCanvas = Inaktiv(Neu("PauseCanvas", cam));
        look.pauseCanvas.AddComponent<Canvas>();
        foreach (var name in new[] { "TextMeshProFortsetzen", "TextMeshProBeenden" })
        {
            var b = Knopf(look.pauseCanvas, name).gameObject;
            b.AddComponent<TextMeshProUGUI>();
            b.AddComponent<PauseButtons>();
        }
        // A root object, not a camera child, so SetKamera never hides it.
        look.ladescreen = Ladescreen();
        return look;
    }

    public static Ladescreen Ladescreen()
    {
        var g = Neu("Ladescreen");
        g.AddComponent<Canvas>();
        var l = g.AddComponent<Ladescreen>();
        l.hintergrund = Inaktiv(Neu("Hintergrund", g));
        l.slider = Inaktiv(Neu("Slider", g)).AddComponent<Slider>();
        return l;
    }

    public static Button Knopf(GameObject parent, string name, UnityAction klick = null)
    {
        var b = Neu(name, parent).AddComponent<Button>();
        if (klick != null)
        {
            b.onClick.AddListener(klick);
        }
        return b;
    }

    // A text element; with a click action it is a button too.
    public static TextMeshProUGUI Beschriftung(GameObject parent, string name, UnityAction klick)
    {
        // With a null action the label gets no Button, as with NameLabel, Warnung and the option
        // labels in Menu.
        var g = klick == null ? Neu(name, parent) : Knopf(parent, name, klick).gameObject;
        return g.AddComponent<TextMeshProUGUI>();
    }

    public static Button TextBox(GameObject parent, out Text text)
    {
        var b = Knopf(parent, "Textbox");
        b.gameObject.AddComponent<Image>();
        text = Neu("Text", b.gameObject).AddComponent<Text>();
        return b;
    }

    // The cutscenes' text box and fade image.
    public static Button CutsceneUi(out Text text, out RawImage fadeBild)
    {
        var can = Neu("CutsceneCanvas");
        can.AddComponent<Canvas>();
        fadeBild = Inaktiv(Neu("FadeBild", can)).AddComponent<RawImage>();
        // Inaktiv returns the GameObject, so the Button is fetched back from it; the box and fade
        // image start hidden.
        return Inaktiv(TextBox(can, out text).gameObject).GetComponent<Button>();
    }

    // An enemy: body, green button, weapon (tag Gegnerwaffe) and the heart it drops.
    public static Gegner Feind(string name, float x, float z, int leben, int blockWahrscheinlichkeit = 0)
    {
        var g = Neu(name, null, "Gegner", x, 0, z);
        Box(g, 1);
        g.AddComponent<AudioSource>();
        Neu("GreenButton", g);
        var waffe = Neu("Waffe", g, "Gegnerwaffe");
        var ge = g.AddComponent<Gegner>();
        ge.leben = leben;
        ge.blockWahrscheinlichkeit = blockWahrscheinlichkeit;
        // The 2.5 box on the Waffe child, not the body's box.
        ge.waffeCol = Box(waffe, 2.5f);
        ge.mitte = Neu("Mitte", g, "Untagged", 0, 0.5f, 0);
        // A root object at y = -1000, overlapping none of the boxes built here; moving the enemy
        // leaves it behind.
        ge.herz = Neu("Herz", null, "Herz", 0, -1000, 0);
        Box(ge.herz, 1);
        ge.clips = new[] { new AudioClip("hit1", 1), new AudioClip("hit2", 1), new AudioClip("hit3", 1), new AudioClip("block", 1) };

        var ani = g.AddComponent<Animator>();
        ani.AddState("idle");
        ani.AddState("laufen", 1, null, 2);
        ani.AddState("schlagen", 1.2f, "idle", 0, new SchlagenGegner());
        ani.AddState("getroffen", 0.5f, "idle", 0, new GegnerGetHit());
        ani.AddState("blocken", 0.5f);
        ani.AddState("tot", 2, null, 0, new GegnerDeath());
        ani.AddTransition(null, "tot", a => a.GetBool("tot"));
        // The counters are summed, so getroffenLinks 1 with getroffenRechts 0 already fires it.
        ani.AddTransition(null, "getroffen", a => a.GetInteger("getroffenLinks") + a.GetInteger("getroffenRechts") > 0);
        ani.AddTransition(null, "blocken", a => a.GetBool("blocken"));
        ani.AddTransition("blocken", "idle", a => !a.GetBool("blocken"));
        ani.AddTransition("idle", "schlagen", a => a.GetBool("schlagen"));
        ani.AddTransition("laufen", "schlagen", a => a.GetBool("schlagen"));
        ani.AddTransition("idle", "laufen", a => a.GetBool("laufen"));
        ani.AddTransition("laufen", "idle", a => !a.GetBool("laufen"));
        return ge;
    }

    // A standing NPC, door or chest (tag Interactable) whose talk state ends its talk animation.
    public static StehendInteragieren Npc(string name, float x, float z, string rolle, params int[] zeilen)
    {
        var g = Neu(name, null, "Interactable", x, 0, z);
        Box(g, 3);
        g.AddComponent<AudioSource>();
        Neu("GreenButton", g);
        var st = g.AddComponent<StehendInteragieren>();
        st.rolle = rolle;
        // Keeps the given order: the Vater call in Training gives [24, 26].
        st.zeilenIndices = new List<int>(zeilen);
        st.zumSpielerDrehen = true;
        var ani = g.AddComponent<Animator>();
        ani.AddState("idle");
        ani.AddState("talk", 1.5f, "idle", 0, new NpcTalkBehaviour());
        ani.AddTransition("idle", "talk", a => a.GetInteger("talkModus") > 0);
        return st;
    }

    static void Menu()
    {
        var m = Neu("MenuManager").AddComponent<MenuManager>();
        m.mainCan = Neu("MainCanvas").AddComponent<Canvas>();
        m.schwarzCan = Neu("SchwarzCanvas").AddComponent<Canvas>();
        m.neuesSpielCan = Neu("NeuesSpielCanvas").AddComponent<Canvas>();
        // Only this canvas starts inactive, hiding the name input and its four labels with it.
        m.neuesSpielCan2 = Inaktiv(Neu("NeuesSpielCanvas2")).AddComponent<Canvas>();
        m.optionenCan = Neu("OptionenCanvas").AddComponent<Canvas>();
        m.creditsCan = Neu("CreditsCanvas").AddComponent<Canvas>();
        GameObject main = m.mainCan.gameObject, neu = m.neuesSpielCan2.gameObject, opt = m.optionenCan.gameObject, cred = m.creditsCan.gameObject;
        // The order is fixed: Weiterspielen at index 0, Demo at 8 and CreditsZurueck at 18, 19
        // entries in all.
        m.texte = new[]
        {
            Beschriftung(main, "Weiterspielen", m.Fortfahren), Beschriftung(main, "NeuesSpiel", m.NeuesSpiel),
            Beschriftung(main, "Optionen", m.Optionen), Beschriftung(main, "Beenden", m.Beenden),
            Beschriftung(neu, "NameLabel", null), Beschriftung(neu, "Starten", m.NeuesSpielStartGame),
            Beschriftung(neu, "Warnung", null), Beschriftung(neu, "Zurueck", m.NeuesSpielBack),
            Beschriftung(main, "Demo", m.NeuesSpielDemo), Beschriftung(opt, "GrafikLabel", null),
            Beschriftung(opt, "Niedrig", null), Beschriftung(opt, "Hoch", null),
            Beschriftung(opt, "Credits", m.Credits), Beschriftung(opt, "OptionenZurueck", m.OptionenBack),
            Beschriftung(cred, "Credits1", null), Beschriftung(cred, "Credits2", null),
            Beschriftung(cred, "Credits3", null), Beschriftung(cred, "Credits4", null),
            Beschriftung(cred, "CreditsZurueck", m.CreditsBack),
        };
        m.nameInput = Neu("NameInput", neu).AddComponent<InputField>();
        m.slider = Neu("GrafikSlider", opt).AddComponent<Slider>();
        m.ladescreen = Ladescreen();
    }

    static void Training()
    {
        Spieler(78, -70);
        var tm = Spielercam(78, -66).gameObject.AddComponent<TrainingManager>();
        CutsceneUi(out _, out tm.fadeBild);
        tm.vater = Npc("Vater", 82, -70, "Vater", 24, 26);
        // The uncle, its walking double and both extra cameras start inactive, so their scripts
        // wake only when activated.
        tm.onkel = Inaktiv(Npc("Onkel_Npc", 76, -64, "npc", 40, 41, 42, 43).gameObject);
        tm.laufOnkel = Inaktiv(Neu("LaufOnkel"));
        tm.cam2 = Inaktiv(Kamera("Cam2", true).gameObject);
        tm.cam3 = Inaktiv(Kamera("Cam3", true).gameObject);
        // Same spot and both inactive: VaterKampf with 3 lives and VaterBlocken with 1000.
        tm.vaterKampf = Inaktiv(Feind("VaterKampf", 78.3f, -63.3f, 3).gameObject);
        tm.vaterBlocken = Inaktiv(Feind("VaterBlocken", 78.3f, -63.3f, 1000).gameObject);
    }
}
