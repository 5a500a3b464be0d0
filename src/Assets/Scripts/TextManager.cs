using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Liest die Texte des Spiels aus den Textdateien im Resources-Ordner, eine Zeile pro Text.
/// </summary>
public static class TextManager
{
    public static List<string> gui, vater, king, statist, door;

    // Stelle im Text, an der der Name des Spielers steht
    private const string NamePlatzhalter = "[Name]";

    public static void GuiEinlesen()
    {
        gui = Einlesen("gui");
    }

    public static void DialogeEinlesen()
    {
        vater = Einlesen("vater");
        king = Einlesen("king");
        statist = Einlesen("statist");
        door = Einlesen("door");
    }

    private static List<string> Einlesen(string datei)
    {
        return new List<string>(Resources.Load<TextAsset>(datei).text.Replace("\r", "").Split('\n'));
    }

    public static string FormatiereText(string s)
    {
        return s.Replace(NamePlatzhalter, PlayerPrefs.GetString("Spielername"));
    }
}
