/*
 * Acts as the dungeon's story manager and room loader. The static letzterRaum and musikTime
 * survive scene loads. A door interaction stores the music position and loads the room named after
 * the door. Start in the new scene restores the music, places the player and camera at the
 * entrance matching the room just left, and then records the current scene as letzterRaum. The
 * interaction callbacks also track keys, chests and quest flags in PlayerPrefs, and rewrite an
 * NPC's zeilenIndices to change what it says the next time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DungeonManager : MonoBehaviour, IStoryManager
{
    /// <summary>
    /// Starting value used on the first load, before any room has been recorded.
    /// </summary>
    public static string letzterRaum = "Graveyard";
    public GameObject fadeBild;
    private CameraLook cam;
    private GameObject spieler;
    public AudioSource musik;
    /// <summary>
    /// Holds the music position across scene loads. It stays 0 until a door stores a value.
    /// </summary>
    public static float musikTime;

    /// <summary>
    /// Called after an interaction finishes. Doors whose lines include index 3 load their room only
    /// now, after the dialogue; InteraktionBegonnen has already spent the key for them.
    /// </summary>
    public void HatInteragiert(GameObject g)
    {
        // The scene name comes from dropping the first three characters, so ZumOrktal loads
        // Orktal. These names must therefore start with the prefix.
        if (g.name.Contains("Zum") || g.name.Contains("Zur")){
            if (g.GetComponent<StehendInteragieren>().zeilenIndices.Contains(3)){
                musikTime = musik.time;
                gameObject.GetComponent<CameraLook>().
                           LadeScene(g.name.Substring(3, g.name.Length-3));
                fadeBild.SetActive(true);
            }
        }
    }
    public void InteraktionBegonnen(GameObject g)
    {
        if (g.name.Contains("Zum") || g.name.Contains("Zur")){
            // Doors with line index 0 load their room as soon as the interaction starts.
            if (g.GetComponent<StehendInteragieren>().zeilenIndices.Contains(0)){
                musikTime = musik.time;
                gameObject.GetComponent<CameraLook>().
                           LadeScene(g.name.Substring(3, g.name.Length-3));
                fadeBild.SetActive(true);
            }else if (g.GetComponent<StehendInteragieren>().zeilenIndices.Contains(3)){
                // Index 3 marks a locked door: it is flagged open under its name and one key is
                // spent.
                PlayerPrefs.SetInt(g.name, 1);
                PlayerPrefs.SetInt("keys", PlayerPrefs.GetInt("keys") - 1);
                g.GetComponent<AudioSource>().Play();
            }
        }else if (g.name.Contains("Kiste") && PlayerPrefs.GetInt(g.name) == 0){
            PlayerPrefs.SetInt(g.name, 1);
            PlayerPrefs.SetInt("keys", PlayerPrefs.GetInt("keys") + 1);
            g.GetComponent<AudioSource>().Play();
            // SpielerInteracts loads the texts before calling this, so emptying the indices still
            // shows this opening's lines; later interactions show none.
            g.GetComponent<StehendInteragieren>().SetZeilenIndices(new List<int>());
            g.GetComponent<StehendInteragieren>().btn.SetActive(false);
        }else if (g.name.Equals("Zauberer") && PlayerPrefs.GetInt("BuchErhalten") == 0){
            PlayerPrefs.SetInt("BuchErhalten", 1);
            // Removing index 2 before index 0 keeps the second removal aimed at the original first
            // entry: [a, b, c, d] becomes [a, b, d], then [b, d].
            g.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(2);
            g.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(0);
        }else if (g.name.Equals("Golem1") && PlayerPrefs.GetInt("EisenErhalten") == 0 && 
                  PlayerPrefs.GetInt("BuchErhalten") > 0){
            // The golems form a chain: Golem1 needs the book and Golem2 needs the iron. Each one
            // replaces its lines with a single final line that is used from the next talk on.
            PlayerPrefs.SetInt("EisenErhalten", 1);  //Aktualisiere Zeilen: 
            var gZI = g.GetComponent<StehendInteragieren>().zeilenIndices; //letzte Zeile
            gZI.Clear();
            gZI.Add(72);
        }else if (g.name.Equals("Golem2") && PlayerPrefs.GetInt("grosserKey") == 0 && 
                  PlayerPrefs.GetInt("EisenErhalten") > 0){
            PlayerPrefs.SetInt("grosserKey", 1);  //Aktualisiere Zeilen:
            var gZI = g.GetComponent<StehendInteragieren>().zeilenIndices;
            gZI.Clear(); //letzte Zeilen:
            gZI.Add(78);
        }
    }

    void Start()
    {
        // Graphics settings below 2 switch Standard materials to a mobile shader. A missing Grafik
        // key reads as 0 and so also switches.
        if (PlayerPrefs.GetInt("Grafik") < 2){
            ChangeShader();
        }
        string scene = SceneManager.GetActiveScene ().name;

        cam = gameObject.GetComponent<CameraLook>();
        spieler = GameObject.FindGameObjectWithTag("Spieler");
        // Continues the music from where the previous room stopped.
        musik.time = musikTime;

        //Raum anpassen:
        if (scene.Equals("CrystalCave")){
            // Rooms with a single entrance get a fixed spawn. In every branch, theta, phi and the
            // player pose are set before SetzeCam is called.
            cam.theta = 1.599104f;
            cam.phi = 1.570557f;
            spieler.transform.position = new Vector3(-7.379526f, 4.999673f, -86.65069f);
            spieler.transform.rotation = Quaternion.Euler(0, -178.884f, 0);
            cam.SetzeCam();
        }else if (scene.Equals("Endboss")){
            cam.theta = 1.544399f;
            cam.phi = -1.572275f;
            spieler.transform.position = new Vector3(2.561719f, 0.07327509f, 18.98f);
            spieler.transform.rotation = Quaternion.Euler(0, -359.915f, 0); 
            cam.SetzeCam();
        }else if (scene.Equals("Folterkammer")){
            cam.theta = 1.576054f;
            cam.phi = -3.111225f;
            spieler.transform.position = new Vector3(13.56221f, 5.075615f, -32.42909f);
            spieler.transform.rotation = Quaternion.Euler(0, -271.74f, 0);
            cam.SetzeCam();
        }else if (scene.Equals("Labor")){ //Raum "Abzweigung Labor"
            cam.theta = 1.639658f;
            cam.phi = 3.168224f;
            spieler.transform.position = new Vector3(23.59004f, 5.075615f, 12.41486f);
            spieler.transform.rotation = Quaternion.Euler(0, -271.526f, 0);
            cam.SetzeCam();
        }else if (scene.Equals("Ofen")){
            cam.theta = 1.602513f;
            cam.phi = -1.596215f;
            spieler.transform.position = new Vector3(-32.68226f, 5.075615f, 8.5537f);
            spieler.transform.rotation = Quaternion.Euler(0, -0.734f, 0);
            cam.SetzeCam();
        }else if (scene.Equals("Orktal")){
            cam.theta = 1.624731f;
            cam.phi = -0.1666196f;
            spieler.transform.position = new Vector3(-14.09309f, -4.838698f, 31.43982f);
            spieler.transform.rotation = Quaternion.Euler(0, -86.03101f, 0);
            cam.SetzeCam();
        }else if (scene.Equals("Draussenbereich")){
            // Rooms with several entrances choose the spawn by letzterRaum. If the previous room
            // is not listed, the player stays where the scene placed it.
            if (letzterRaum.Equals("Eingangshalle")){
                cam.theta = 1.636731f;
                cam.phi = 1.582601f;
                spieler.transform.position = new Vector3(2.514382f, 5.109052f, -24.64637f);
                spieler.transform.rotation = Quaternion.Euler(0, -180.676f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Folterkammer")){
                cam.theta = 1.594083f;
                cam.phi = 0.01718493f;
                spieler.transform.position = new Vector3(6.108874f, 5.109052f, -32.51849f);
                spieler.transform.rotation = Quaternion.Euler(0, -90.984f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Orktal")){
                cam.theta = 1.607041f;
                cam.phi = 0.4098382f;
                spieler.transform.position = new Vector3(5.405948f, 6.85807f, -53.73829f);
                spieler.transform.rotation = Quaternion.Euler(0, -66.51801f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("CrystalCave")){
                cam.theta = 1.699141f;
                cam.phi = -1.594017f;
                spieler.transform.position = new Vector3(-7.383958f, 5.088879f, -67.56007f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -0.181f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Korridor")){
                cam.theta = 1.64064f;
                cam.phi = -4.708021f;
                spieler.transform.position = new Vector3(-32.72325f, 5.139236f, -13.7065f);
                spieler.transform.rotation = Quaternion.Euler(0, -180.25f, 0);
                cam.SetzeCam();
            }
        }else if (scene.Equals("Eingang")){ //Vor der Eingangshalle
            if (letzterRaum.Equals("Eingangshalle")){
                cam.theta = 1.112556f;
                cam.phi = 1.522969f;
                spieler.transform.position = new Vector3(23.4957f, 5.073275f, -2.385882f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -269f, 0);
                cam.SetzeCam();
            }else{ //Empore:
                cam.theta = 1.090205f;
                cam.phi = 1.563247f;
                spieler.transform.position = new Vector3(22.40935f, 23.26285f, -9.142311f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -180.121f, 0);
                cam.SetzeCam();
            }
        }else if (scene.Equals("Eingangshalle")){ //Eingangshalle
            if (letzterRaum.Equals("Labor")){
                cam.theta = 1.616165f;
                cam.phi = -0.08117954f;
                spieler.transform.position = new Vector3(15.89982f, 5.129051f, 12.32297f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -94.049f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Eingang")){
                cam.theta = 1.619832f;
                cam.phi = 0.003287812f;
                spieler.transform.position = new Vector3(16.01776f, 5.080064f, -2.351462f); //Refererenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -92.69701f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Draussenbereich")){
                cam.theta = 1.628655f;
                cam.phi = -1.556177f;
                spieler.transform.position = new Vector3(2.246761f, 5.030126f, -17.22764f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -6.34f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Korridor")){
                cam.theta = 1.559996f;
                cam.phi = -3.141852f;
                spieler.transform.position = new Vector3(-11f, 5.129051f, -2.525164f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -269.985f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Endboss")){
                cam.theta = 1.610414f;
                cam.phi = -4.711439f;
                spieler.transform.position = new Vector3(2.661377f, 0.1036593f, 10.42533f); //Referenzpos
                spieler.transform.rotation = Quaternion.Euler(0, -180.054f, 0);
                cam.SetzeCam();
            }
        }else if (scene.Equals("Korridor")){
            if (letzterRaum.Equals("Eingangshalle")){
                cam.theta = 1.613296f;
                cam.phi = -0.02603219f;
                spieler.transform.position = new Vector3(-19.367f, 5.073275f, -2.5f); //Letzte Ref..pos
                spieler.transform.rotation = Quaternion.Euler(0, -90.689f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Draussenbereich")){
                cam.theta = 1.581121f;
                cam.phi = -1.595702f;
                spieler.transform.position = new Vector3(-32.57516f, 5.075655f, -5.863055f); //Ref..pos
                spieler.transform.rotation = Quaternion.Euler(0, -358.573f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Puzzle")){
                cam.theta = 1.515404f;
                cam.phi = -3.114901f;
                spieler.transform.position = new Vector3(-30.81447f, 5.075615f, -2.475809f); //Ref..pos
                spieler.transform.rotation = Quaternion.Euler(0, -271.529f, 0);
                cam.SetzeCam();
            }else if (letzterRaum.Equals("Ofen")){
                cam.theta = 1.583048f;
                cam.phi = -4.739223f;
                spieler.transform.position = new Vector3(-32.53495f, 5.139236f, 1.53251f); //Ref..pos
                spieler.transform.rotation = Quaternion.Euler(0, -180.586f, 0);
                cam.SetzeCam();
            }
        }
        // Recorded last, so the next scene's Start sees this room as the one just left. Scenes
        // with no branch above are still recorded.
        letzterRaum = scene;
    }

    void Update()
    {

    }

    void ChangeShader()
    {
        // Only renderers whose material uses the shader named Standard are switched; the rest keep
        // their shader.
        Shader s = Shader.Find("Mobile/Diffuse");
        Renderer[] all = FindObjectsOfType<Renderer>();

        for (int i = 0; i < all.Length; i++){
            if (all[i].material.shader.name.Equals("Standard")){
                all[i].material.shader = s;
            }
        }
    }
}
