/*
 * Tests the dungeon rooms: DungeonManager placing the player and camera according to the previous
 * room and carrying the music time from scene to scene, doors and keys, the block puzzle, guarded
 * prisoners and the golem trade. Raum and PuzzleRaum build a room through Lade, and Host.Scenes
 * entries register the rooms that a door leads to. DungeonManager.letzterRaum and musikTime are
 * set before Lade to give the room that was left and the music position. Rede plays a whole
 * conversation and returns its lines, which the tests compare with TextManager lines and
 * PlayerPrefs values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SzenenBau;

public class DungeonTests : Spiel
{
    static GameObject Ich => GameObject.FindGameObjectWithTag("Spieler");
    static Transform Cam => GameObject.FindGameObjectWithTag("Spielercam").transform;
    /// <summary>
    /// Vector3.ToString rounds to two decimals, which is the form the expected positions take.
    /// </summary>
    static string Ort => Ich.transform.position.ToString();
    static float MusikZeit => Finde<AudioSource>("Musik").time;
    static List<int> Zeilen(string name) => Finde<StehendInteragieren>(name).zeilenIndices;
    static IEnumerable<string> Statist(params int[] i) => i.Select(n => TextManager.statist[n]);

    static AudioSource Musik()
    {
        var m = Neu("Musik").AddComponent<AudioSource>();
        // A 300 s looping clip that plays at once, so its time can be read after each resume.
        m.clip = new AudioClip("musik", 300);
        m.loop = true;
        m.Play();
        return m;
    }

    static void Raum(System.Action inhalt = null)
    {
        Spieler();
        var dm = Spielercam().gameObject.AddComponent<DungeonManager>();
        dm.fadeBild = Inaktiv(Neu("FadeBild"));
        dm.musik = Musik();
        // The content is added after the manager and music exist, so doors and NPCs go into a
        // complete room.
        inhalt?.Invoke();
    }

    static void Tuer(string name, float x, float z, int zeile) => Npc(name, x, z, "Door", zeile).gameObject.AddComponent<DoorLogik>();

    static void Dungeon(string name, float x, params int[] zeilen) => Npc(name, x, 10, "npc", zeilen).gameObject.AddComponent<DungeonNpc>();

    // Blocks on fields (x, y), 2 m apart; each side a small NPC the player pushes from.
    static void PuzzleRaum(params int[] xy)
    {
        Spieler(0, -10);
        var rm = Spielercam(0, -6).gameObject.AddComponent<RaetselManager>();
        rm.musik = Musik();
        rm.winAudio = Neu("Gewonnen").AddComponent<AudioSource>();
        rm.winAudio.clip = new AudioClip("win", 10);
        rm.gitter = Neu("Gitter");
        var anis = new List<Animator>();
        // xy holds pairs, so an odd last number is ignored.
        rm.bloecke = new BlockLogik[xy.Length / 2];
        for (int i = 0; i < rm.bloecke.Length; i++)
        {
            // Field (x, y) lies at world (2x, 0, 2y); field (3, 5), for example, lies at (6, 0,
            // 10).
            int x = xy[2 * i], y = xy[2 * i + 1];
            var b = rm.bloecke[i] = Neu("Block" + i, null, "Untagged", 2 * x, 0, 2 * y).AddComponent<BlockLogik>();
            b.xKoord = x;
            b.yKoord = y;
            // Each side NPC sits 1 m off its block. The theory below shows that a block moves away
            // from the side that is used: Vorne moves it +y, Hinten -y, Rechts +x and Links -x.
            foreach (var (seite, dx, dz) in new[] { ("Vorne", 0, -1), ("Hinten", 0, 1), ("Rechts", -1, 0), ("Links", 1, 0) })
            {
                var s = Npc(seite, 2 * x + dx, 2 * y + dz, "npc", 65);
                // As children the sides move with the block, and tests find them by name under it.
                s.transform.parent = b.transform;
                s.GetComponent<BoxCollider>().size = Vector3.one;
                anis.Add(s.GetComponent<Animator>());
            }
        }
        rm.anis = anis.ToArray();
        Npc("Kiste2", -6, -10, "npc", 63);
        Npc("Door", 6, -10, "Door", 0);
        Knopf(Neu("RaetselCanvas"), "Zuruecksetzen", rm.WiederHerstellen);
    }

    // The player walks onto the NPC, presses Jump and goes on line by line; returns the lines typed out.
    static List<string> Rede(Component ziel)
    {
        Ich.transform.position = ziel.transform.position;
        // A frame runs between the move and the press, so the two do not fall in the same frame.
        Host.Frame();
        Druecke("Jump");
        var can = Finde<CanvasAni>("GuiCanvas");
        var zeilen = new List<string>();
        // The check on can also ends the loop when the canvas is destroyed by a scene change; if
        // no text box opens, the list stays empty.
        while (can && can.textboxAktiv)
        {
            // The 2.5 s wait gives a line time to type out before it is read.
            Warte(2.5f);
            if (can) zeilen.Add(can.btnText.text);
            Druecke("Jump");
        }
        Warte(0.2f);
        return zeilen;
    }

    static List<string> Rede(string name) => Rede(Finde<StehendInteragieren>(name));

    // 4 m from the player, behind him and looking at him.
    static void KameraHinten()
    {
        var zu = Ich.transform.position - Cam.position;
        // The camera must be 4 m from the player, to three decimals.
        Assert.Equal(4, zu.magnitude, 3);
        // The camera looks straight at the player.
        Assert.True(Vector3.Dot(zu.normalized, Cam.forward) > 0.999f);
        // The player faces away from the camera, within about 32 degrees, so the camera is behind
        // him.
        Assert.True(Vector3.Dot(zu.normalized, Ich.transform.forward) > 0.85f);
    }

    // Job 17: from the Eingangshalle into the Korridor, a chest's key, back through the open door, the key door to the Labor; the music goes on.
    [Fact]
    public void Dungeon_KisteGibtSchluesselFuerTuerImNaechstenRaum()
    {
        // Registers the rooms that the doors of this test lead to.
        Host.Scenes["Eingangshalle"] = () => Raum(() => Tuer("ZumLabor", 20, 10, 1));
        Host.Scenes["Labor"] = () => Raum();
        DungeonManager.letzterRaum = "Eingangshalle";
        DungeonManager.musikTime = 30;
        Lade("Korridor", () => Raum(() => { Npc("Kiste1", -19, 10, "npc", 63); Tuer("ZurEingangshalle", -10, 10, 0); }));
        // Coming from Eingangshalle puts the player at this spot in the Korridor.
        Assert.Equal("(-19.37, 5.07, -2.50)", Ort);
        KameraHinten();
        Assert.InRange(MusikZeit, 30, 30.1f);

        Assert.Equal(Statist(63), Rede("Kiste1"));
        // The chest speaks only once.
        Assert.Empty(Rede("Kiste1"));
        Assert.Equal(1, PlayerPrefs.GetInt("keys"));

        Rede("ZurEingangshalle");
        Assert.Equal("Eingangshalle", Szene);
        Assert.Equal("(-11.00, 5.13, -2.53)", Ort);
        KameraHinten();
        float zeit = DungeonManager.musikTime;
        // The stored music time has moved on by the time spent in the Korridor.
        Assert.InRange(zeit, 32, 35);
        Assert.InRange(MusikZeit, zeit, zeit + 3);

        Assert.Equal(new[] { TextManager.door[3] }, Rede("ZumLabor"));
        Assert.Equal("Labor", Szene);
        Assert.Equal("(23.59, 5.08, 12.41)", Ort);
        Assert.Equal(0, PlayerPrefs.GetInt("keys"));
        Assert.Equal(1, PlayerPrefs.GetInt("ZumLabor"));
        Assert.InRange(DungeonManager.musikTime, zeit + 2, zeit + 6);
        Assert.InRange(MusikZeit, DungeonManager.musikTime, DungeonManager.musikTime + 0.5f);
    }

    // Job 18: the last block pushed into place opens the grate for good; the chest gives a key and the door leads back to the Korridor.
    [Fact]
    public void Puzzle_LoesungOeffnetGitterUndTuerFuehrtZumKorridor()
    {
        Host.Scenes["Korridor"] = () => Raum();
        DungeonManager.musikTime = 12;
        // Six blocks on (2,1), (1,2), (3,2), (2,3), (1,4) and (3,5); block 5 is at (3,5), world z
        // 10.
        Lade("Puzzle", () => PuzzleRaum(2, 1, 1, 2, 3, 2, 2, 3, 1, 4, 3, 5));
        var rm = Cam.GetComponent<RaetselManager>();
        var block = rm.bloecke[5];
        Assert.Equal("Puzzle", DungeonManager.letzterRaum);
        Assert.NotNull(rm.gitter);

        Assert.Equal(Statist(65), Rede(block.transform.Find("Hinten")));
        // Hinten pushes it to (3,4), world z 8, which solves the puzzle.
        Assert.Equal((3, 4, 8f), (block.xKoord, block.yKoord, block.transform.position.z));
        Assert.True(rm.gitter == null);
        Assert.True(rm.winAudio.isPlaying);
        Rede(block.transform.Find("Hinten"));
        // A second push leaves the solved block in place, although field (3,3) is free.
        Assert.Equal((3, 4, 8f), (block.xKoord, block.yKoord, block.transform.position.z));

        Assert.Equal(Statist(63), Rede("Kiste2"));
        Assert.Equal(1, PlayerPrefs.GetInt("keys"));
        Rede("Door");
        Assert.Equal("Korridor", Szene);
        Assert.Equal("(-30.81, 5.08, -2.48)", Ort);
        KameraHinten();
        // The music time goes on from the value of 12 set before entering.
        Assert.InRange(DungeonManager.musikTime, 20, 25);
        Assert.InRange(MusikZeit, DungeonManager.musikTime, DungeonManager.musikTime + 3);
    }

    // BlockLogik: each side pushes its block one field its way, not onto a taken field; the reset button brings it back.
    [Theory]
    [InlineData("Vorne", 0, 1)]
    [InlineData("Hinten", 0, -1)]
    [InlineData("Rechts", 1, 0)]
    [InlineData("Links", -1, 0)]
    public void Block_SeiteSchiebtEinFeldNichtAufBelegtes(string seite, int dx, int dy)
    {
        // The second block lies two fields away in the push direction. Vorne, for example, moves
        // block (5,5) to (5,6) and then stops at the taken field (5,7).
        Lade("Puzzle", () => PuzzleRaum(5, 5, 5 + 2 * dx, 5 + 2 * dy));
        var block = Cam.GetComponent<RaetselManager>().bloecke[0];
        var start = block.transform.position;
        Rede(block.transform.Find(seite));
        Assert.Equal((5 + dx, 5 + dy), (block.xKoord, block.yKoord));
        Assert.Equal(start + new Vector3(2 * dx, 0, 2 * dy), block.transform.position);
        Rede(block.transform.Find(seite));
        Assert.Equal((5 + dx, 5 + dy), (block.xKoord, block.yKoord));
        Klicke("Zuruecksetzen");
        // The reset button restores both the field and the world position.
        Assert.Equal((5, 5), (block.xKoord, block.yKoord));
        Assert.Equal(start, block.transform.position);
    }

    // DungeonManager: rooms with one entrance, entered from a known room, or from elsewhere (Eingang's Empore).
    [Theory]
    [InlineData("CrystalCave", "Graveyard", "(-7.38, 5.00, -86.65)")]
    [InlineData("Draussenbereich", "Folterkammer", "(6.11, 5.11, -32.52)")]
    [InlineData("Eingang", "Graveyard", "(22.41, 23.26, -9.14)")]
    public void Raum_StelltSpielerUndKameraNachHerkunft(string raum, string von, string ort)
    {
        DungeonManager.letzterRaum = von;
        Lade(raum, () => Raum());
        Assert.Equal(ort, Ort);
        KameraHinten();
        // Entering a room stores it as the last room.
        Assert.Equal(raum, DungeonManager.letzterRaum);
    }

    // DoorLogik and DungeonManager: open, opened before, locked, a key used up, the big key (its key count is left unchecked: the game takes a key there too).
    [Theory]
    [InlineData(0, "", -1, "Ofen", 0)]
    [InlineData(1, "ZumOfen", -1, "Ofen", 0)]
    [InlineData(1, "", 1, "Korridor", 0)]
    [InlineData(1, "keys", 3, "Ofen", 0)]
    [InlineData(2, "", 2, "Korridor", 0)]
    [InlineData(2, "grosserKey", 3, "Ofen", null)]
    public void Tuer_OeffnetJeNachSchluessel(int zeile, string pref, int gezeigt, string danach, int? keys)
    {
        PlayerPrefs.SetInt(pref, 1);
        Lade("Korridor", () => Raum(() => Tuer("ZumOfen", 0, 10, zeile)));
        var zeilen = Rede("ZumOfen");
        // A gezeigt of -1 means the door shows no line.
        Assert.Equal(gezeigt < 0 ? new string[0] : new[] { TextManager.door[gezeigt] }, zeilen);
        Assert.Equal(danach, Szene);
        if (keys != null) Assert.Equal(keys, PlayerPrefs.GetInt("keys"));
    }

    // DungeonNpc: a guarded NPC can't be talked to until both enemies are gone; all but FrauBedroht stay rescued on return.
    [Theory]
    [InlineData("Gefangener", 1)]
    [InlineData("FrauBedroht", 0)]
    public void Gefangener_WirdGerettetWennBeideGegnerWeg(string name, int tot)
    {
        Lade("Labor", () => Raum(() =>
        {
            var n = Npc(name, 20, 20, "npc", 57).gameObject.AddComponent<DungeonNpc>();
            // The two orcs stand far away, so only their destruction matters.
            n.gegnerVorhanden = true;
            n.gegner1 = Feind("Ork1", -30, -30, 3).gameObject;
            n.gegner2 = Feind("Ork2", -35, -30, 3).gameObject;
        }));
        var npc = Finde<DungeonNpc>(name);
        // While it is guarded, the NPC does not talk.
        Assert.Empty(Rede(npc));
        Object.Destroy(npc.gegner1);
        Warte(0.1f);
        // With one enemy left, the NPC's collider is off.
        Assert.False(npc.GetComponent<BoxCollider>().enabled);
        Object.Destroy(npc.gegner2);
        Warte(0.1f);
        Assert.True(npc.GetComponent<Animator>().GetBool("gerettet"));
        Assert.Equal(Statist(57), Rede(npc));
        // Only the Gefangener row records the enemies as dead.
        Assert.Equal(tot, PlayerPrefs.GetInt("LaborGegnerTot"));

        Lade("Labor");
        Warte(0.1f);
        // After a reload, no enemies return if the deaths were recorded, and both return
        // otherwise.
        Assert.Equal(2 - 2 * tot, Object.FindObjectsOfType<Gegner>().Length);
        Assert.Equal(tot == 1, Finde<DungeonNpc>(name).GetComponent<BoxCollider>().enabled);
    }

    // DungeonManager and DungeonNpc: the book lets Golem1 give the iron, the iron lets Golem2 give the big key; their lines follow on return.
    [Fact]
    public void Zauberer_Golems_GebenBuchEisenUndGrossenSchluessel()
    {
        Lade("Ofen", () => Raum(() => { Dungeon("Zauberer", 0, 59, 62, 60); Dungeon("Golem1", 10, 68); Dungeon("Golem2", 20, 73, 74); }));
        Rede("Golem1");
        Rede("Golem2");
        // Without the book, neither golem gives anything.
        Assert.Equal(0, PlayerPrefs.GetInt("EisenErhalten") + PlayerPrefs.GetInt("grosserKey"));
        Assert.Equal(Statist(59, 62, 60), Rede("Zauberer"));
        Assert.Equal(1, PlayerPrefs.GetInt("BuchErhalten"));

        Lade("Ofen");
        Assert.Equal(new[] { 62 }, Zeilen("Zauberer"));
        Assert.Equal(new[] { 68, 69, 70, 71 }, Zeilen("Golem1"));
        Assert.Equal(new[] { 73, 74 }, Zeilen("Golem2"));
        Rede("Golem1");
        Assert.Equal(1, PlayerPrefs.GetInt("EisenErhalten"));

        Lade("Ofen");
        Assert.Equal(new[] { 72 }, Zeilen("Golem1"));
        Assert.Equal(Statist(75, 76, 77), Rede("Golem2"));
        Assert.Equal(1, PlayerPrefs.GetInt("grosserKey"));
        Lade("Ofen");
        Assert.Equal(new[] { 78 }, Zeilen("Golem2"));
    }
}
