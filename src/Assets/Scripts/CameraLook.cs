/*
 * Places the Spielercam on a sphere around the object tagged Spieler and switches the camera, its
 * follow scripts and GuiCanvas children on or off together. It pauses through Time.timeScale and
 * hands scene loads to the Ladescreen. The player and CameraController are cached in Awake, so
 * both must exist by then.
 */
using UnityEngine;
using ThirdPersonCamera;

/// <summary>
/// Die Spielercam: Stellung um den Spieler, Kamera an/aus, Szenen laden und Pause.
/// </summary>
public class CameraLook : MonoBehaviour
{
    // Winkel der Kamera um den Spieler
    public float theta, phi;
    public float kampfDistanz = 6, normalDistanz = 4;
    public Ladescreen ladescreen;
    public GameObject pauseCanvas;
    private GameObject spieler;
    private CameraController camControl;

    void Awake()
    {
        spieler = GameObject.FindGameObjectWithTag("Spieler");
        camControl = gameObject.GetComponent<CameraController>();
    }

    public void SetzeCam()
    {
        // Theta is measured from +y and phi turns in the xz plane. For example, theta = π/2 and
        // phi = 0 give (1, 0, 0), so the camera sits desiredDistance along +x at the player's
        // height.
        Vector3 richtung = new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi));
        transform.position = spieler.transform.position + camControl.desiredDistance * richtung;
        transform.LookAt(spieler.transform);
    }

    public void DisableKamera()
    {
        SetKamera(false);
    }

    public void EnableKamera()
    {
        SetKamera(true);
    }

    private void SetKamera(bool an)
    {
        gameObject.GetComponent<Camera>().enabled = an;
        gameObject.GetComponent<Follow>().enabled = an;
        camControl.enabled = an;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.tag.Equals("GuiCanvas"))
            {
                transform.GetChild(i).gameObject.SetActive(an);
            }
        }
    }

    public void LadeScene(string s)
    {
        ladescreen.LadeScene(s);
    }

    public void Pausieren()
    {
        Time.timeScale = 0;
        pauseCanvas.SetActive(true);
    }

    public void EndePause()
    {
        Time.timeScale = 1;
        pauseCanvas.SetActive(false);
    }

    public void Beenden()
    {
        // Pausing sets timeScale to 0, so it is restored before the menu loads.
        Time.timeScale = 1;
        LadeScene("Menu");
    }
}
