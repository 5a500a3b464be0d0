// Shared by the tests: a fresh engine per test with the game's texts read as the menu reads them, and input as the engine takes it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A story manager that notes what it hears.
public class Zuhoerer : MonoBehaviour, IStoryManager
{
    public List<string> log = new List<string>();
    public void HatInteragiert(GameObject g) => log.Add("Hat:" + g.name);
    public void InteraktionBegonnen(GameObject g) => log.Add("Beginn:" + g.name);
}

public abstract class Spiel : IDisposable
{
    protected readonly List<string> ausgabe = new List<string>();

    protected Spiel()
    {
        // Statics outlive a test, so they are reset before the scenes are registered anew; tests
        // run one at a time for this reason.
        Host.Reset();
        Host.Scenes.Clear();
        SzenenBau.Registrieren();
        // Collects engine output for the check in Dispose.
        Host.Output = ausgabe.Add;
        MenuManager.AnfangsScene = "Samurai";
        VorStadtManager.kommtVonStadt = false;
        DungeonManager.letzterRaum = "Graveyard";
        DungeonManager.musikTime = 0;
        TextManager.GuiEinlesen();
        TextManager.DialogeEinlesen();
        PlayerPrefs.SetInt("HP", 6);
    }

    // Registers a layout under the scene's name, loads it as SceneManager would and runs its first frame.
    protected static void Lade(string szene, Action layout = null)
    {
        if (layout != null)
        {
            Host.Scenes[szene] = layout;
        }
        Host.Load(szene);
        Host.Frame();
    }

    protected static string Szene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void Warte(float sekunden) => Host.Run(sekunden);

    // Runs frames until the condition holds, for max seconds at the most; tells whether it holds.
    protected static bool Bis(Func<bool> bedingung, float max = 30)
    {
        // Runs at most max * 60 frames, so it assumes 60 frames per second; the default 30 gives
        // 1800 frames. The condition is checked once more at the end, so a last-frame success
        // still counts.
        for (int i = 0; i < max * 60 && !bedingung(); i++)
        {
            Host.Frame();
        }
        return bedingung();
    }

    protected static void Druecke(string knopf)
    {
        CrossPlatformInputManager.SetButtonDown(knopf);
        Host.Frame();
    }

    /// <summary>
    /// Unlike Druecke, this runs no frame.
    /// </summary>
    protected static void Achsen(float h, float v)
    {
        CrossPlatformInputManager.SetAxis("Horizontal", h);
        CrossPlatformInputManager.SetAxis("Vertical", v);
    }

    protected static void Klicke(string name)
    {
        // Single throws unless exactly one button has this name.
        UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name).onClick.Invoke();
        Host.Frame();
    }

    protected static T Finde<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().Single(c => c.name == name);

    // No script threw and no animation event or clip went astray.
    public void Dispose() => Assert.DoesNotContain(ausgabe, l => l.StartsWith("Exception") || l.StartsWith("Error"));
}
