// The host's part of Unity's player: loads the first scene, runs frames, turns typed commands into the
// engine's input and prints what a player would see (scene, texts once typed out, hearts; Debug lines as they come).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using TMPro;

/// <summary>
/// Global state is kept across frames so that only changes are printed. Each dictionary is keyed by
/// live engine objects and is emptied on a scene change.
/// </summary>
public static class Program
{
    static string szene;
    /// <summary>
    /// Starts at -1, which no count of red hearts can equal, so the first heart bar seen is always
    /// printed.
    /// </summary>
    static int herzen = -1;
    /// <summary>
    /// For each text graphic: the last text read and how many frames in a row it has stayed the
    /// same.
    /// </summary>
    static readonly Dictionary<Graphic, (string text, int frames)> gesehen = new Dictionary<Graphic, (string, int)>();
    /// <summary>
    /// The text last printed for each graphic, so an unchanged text is not printed again after it
    /// blinks or is re-read.
    /// </summary>
    static readonly Dictionary<Graphic, string> gezeigt = new Dictionary<Graphic, string>();
    /// <summary>
    /// The parents of green buttons, with the number of frames in a row each has had one.
    /// </summary>
    static readonly Dictionary<Transform, int> knoepfe = new Dictionary<Transform, int>();

    public static void Main(string[] args)
    {
        // The save file sits next to the executable, so it is shared by every run from that
        // folder.
        PlayerPrefs.File = Path.Combine(AppContext.BaseDirectory, "spielstand.txt");
        SzenenBau.Registrieren();
        string start = args.Length > 0 ? args[0] : "Menu";
        if (start != "Menu")
        {
            // As the menu does before it loads a story scene.
            TextManager.DialogeEinlesen();
            PlayerPrefs.SetInt("HP", 6);
        }
        Host.Load(start);
        Laufen(0.3f);
        Console.WriteLine("Befehle: move X Y, jump, fire, click NAME, type TEXT, wait SEKUNDEN, quit");
        string zeile;
        while (!Host.Quit && (zeile = Console.ReadLine()) != null)
        {
            // The text is split only at the first space, so that "type" keeps the spaces in its
            // text.
            string[] w = zeile.Trim().Split(' ', 2);
            string rest = w.Length > 1 ? w[1] : "";
            switch (w[0])
            {
                case "move":
                    string[] a = rest.Split(' ');
                    if (a.Length < 2 || !Zahl(a[0], out float x) || !Zahl(a[1], out float y))
                    {
                        Console.WriteLine("Befehl: move X Y");
                        continue;
                    }
                    CrossPlatformInputManager.SetAxis("Horizontal", x);
                    CrossPlatformInputManager.SetAxis("Vertical", y);
                    break;
                case "jump":
                    CrossPlatformInputManager.SetButtonDown("Jump");
                    break;
                case "fire":
                    CrossPlatformInputManager.SetButtonDown("Fire1");
                    break;
                case "click":
                    var knopf = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == rest);
                    if (knopf == null) Console.WriteLine("Kein Knopf " + rest);
                    else knopf.onClick.Invoke();
                    break;
                case "type":
                    var feld = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault();
                    if (feld != null) feld.text = rest;
                    break;
                case "wait":
                    if (Zahl(rest, out float sekunden)) Laufen(sekunden);
                    else Console.WriteLine("Befehl: wait SEKUNDEN");
                    // Skips the 0.3 s run after the switch, because "wait" has already run its own
                    // frames. A failed parse runs no frames at all.
                    continue;
                case "quit":
                    return;
                case "":
                    continue;
                default:
                    Console.WriteLine("Unbekannter Befehl: " + w[0]);
                    continue;
            }
            Laufen(0.3f);
        }
    }

    static bool Zahl(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    // Runs frames and prints what changed on the screen.
    static void Laufen(float sekunden)
    {
        // At 60 frames a second, 0.3 s gives 18 frames. Anything under about 0.0083 s rounds to 0
        // and runs nothing.
        for (int i = (int)Math.Round(sekunden * 60); i > 0 && !Host.Quit; i--)
        {
            Host.Frame();
            Zeigen();
        }
    }

    static void Zeigen()
    {
        string jetzt = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (jetzt != szene)
        {
            szene = jetzt;
            // Objects of the old scene are gone, and the new scene's texts must all print again.
            gesehen.Clear();
            gezeigt.Clear();
            knoepfe.Clear();
            Console.WriteLine("== Szene " + szene);
        }
        var sichtbar = UnityEngine.Object.FindObjectsOfType<Graphic>();
        // ToList takes a snapshot, because removing from a dictionary while enumerating its keys
        // throws.
        foreach (var weg in gesehen.Keys.Except(sichtbar).ToList())
        {
            gesehen.Remove(weg);
            gezeigt.Remove(weg);
        }
        foreach (var g in sichtbar)
        {
            string text = g is Text t ? t.text : g is TextMeshProUGUI tmp ? tmp.text : null;
            if (string.IsNullOrEmpty(text) || !g.enabled) continue;
            var alt = gesehen.GetValueOrDefault(g);
            // A new or changed text restarts at 0. Frame 12 is therefore 0.2 s after the last
            // change.
            int frames = alt.text == text ? alt.frames + 1 : 0;
            gesehen[g] = (text, frames);
            // Printed once the text has stood still for a moment (a line that types out is printed whole).
            if (frames == 12 && gezeigt.GetValueOrDefault(g) != text)
            {
                gezeigt[g] = text;
                Console.WriteLine("[" + g.name + "] " + text);
            }
        }
        // The green button: an enemy is about to strike (block with Jump), or the player can talk to its owner.
        var an = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "GreenButton").Select(t => t.parent).ToList();
        foreach (var k in knoepfe.Keys.Except(an).ToList())
        {
            // "Off" is printed only when "on" was printed, which happens once the count reaches 2.
            if (knoepfe[k] > 1) Console.WriteLine("Grüner Knopf aus: " + k.name);
            knoepfe.Remove(k);
        }
        foreach (var k in an)
        {
            // Printed from its second frame on: an enemy's button is on for one frame until its Start hides it.
            knoepfe[k] = knoepfe.GetValueOrDefault(k) + 1;
            if (knoepfe[k] == 2) Console.WriteLine("Grüner Knopf an: " + k.name);
        }
        var leiste = GameObject.FindGameObjectsWithTag("HerzLeiste");
        int rot = leiste.Count(h => h.GetComponent<RawImage>().texture == SzenenBau.Rot);
        // A scene without a heart bar prints nothing and keeps the last count.
        if (leiste.Length > 0 && rot != herzen)
        {
            herzen = rot;
            Console.WriteLine("Herzen: " + new string('♥', rot) + new string('♡', leiste.Length - rot));
        }
    }
}
