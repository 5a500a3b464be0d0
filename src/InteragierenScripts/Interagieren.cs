using System.Collections.Generic;

/// <summary>
/// Schnittstelle fuer alles, womit der Spieler reden kann.
/// </summary>
public interface Interagieren
{
    void SpielerEnter();

    void SpielerExit();

    void SpielerInteracts();

    bool GetCanInteract();

    bool ListeIstLeer();

    string GetCurrentText();

    void ListeLeeren();

    void InformStoryManager();

    void SetZeilenIndices(List<int> indices);

    void TalkAnimationEnde();
}
