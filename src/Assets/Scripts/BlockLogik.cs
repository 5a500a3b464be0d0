/*
 * Keeps a puzzle block on an integer grid. Bewege turns a side name into a one-cell step and asks
 * the RaetselManager on the Spielercam whether blocks may move and whether the target cell is
 * free; if so, it shifts the transform by the step times feldBreite. WiederHerstellen returns the
 * block to the cell and position recorded in Awake.
 */
using UnityEngine;

/// <summary>
/// Ein Block im Raetselraum, der auf einem Feld (xKoord, yKoord) steht und von seinen Seiten geschoben wird.
/// </summary>
public class BlockLogik : MonoBehaviour
{
    public int xKoord, yKoord;
    public float feldBreite = 2;
    private RaetselManager manager;
    private int startX, startY;
    private Vector3 startPos;

    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Spielercam").GetComponent<RaetselManager>();
        startX = xKoord;
        startY = yKoord;
        startPos = transform.position;
    }

    public void Bewege(string seite)
    {
        int x = xKoord, y = yKoord;
        if (seite.Equals("Vorne")) { y++; }
        else if (seite.Equals("Hinten")) { y--; }
        else if (seite.Equals("Rechts")) { x++; }
        else if (seite.Equals("Links")) { x--; }

        if (manager.canMoveBlocks && !manager.PosBelegt(x, y))
        {
            transform.position += new Vector3(x - xKoord, 0, y - yKoord) * feldBreite;
            xKoord = x;
            yKoord = y;
        }
        // Runs whether or not the block moved, so a refused push still triggers the check.
        manager.CheckForFertig();
    }

    public void WiederHerstellen()
    {
        xKoord = startX;
        yKoord = startY;
        transform.position = startPos;
    }
}
