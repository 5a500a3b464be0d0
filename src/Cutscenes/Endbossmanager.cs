/*
 * Runs the end-boss fight. The player's first entry into the trigger starts Cutscene7. SpawnGegner
 * hides the seated skeleton and activates the enemies. FixedUpdate then polls until all of them
 * are gone and starts the closing cutscene coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Endbossmanager : MonoBehaviour
{
    private CharAni spieler;
    private CameraLook spielercam;
    public GameObject skeletonSitzt;
    public GameObject[] gegner;
    private bool sperre, checkForEnde;

    private void Awake() 
    {

    }

    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void FixedUpdate()
    {
        if (checkForEnde) GegnerBesiegt();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Spieler") && !sperre){
            // sperre stops the intro cutscene from starting again on later trigger entries.
            sperre = true;
            gameObject.GetComponent<Cutscene7>().Starte();
        }
    }

    public void SpawnGegner()
    {
        skeletonSitzt.gameObject.SetActive(false);
        for (int i = 0; i < gegner.Length; i++){
            gegner[i].SetActive(true);
        }
        checkForEnde = true;
    }

    public void GegnerBesiegt(){
        bool alleBesiegt = true;
        for (int i = 0; i < gegner.Length; i++){
            // Destroyed Unity objects compare equal to null, so a slot counts as beaten once its
            // enemy is destroyed. An empty array counts as beaten at once.
            if (gegner[i] != null){
                alleBesiegt = false;
            }
        }
        if (alleBesiegt){
            checkForEnde = false;
            StartCoroutine(gameObject.GetComponent<Cutscene7>().Ende());
        }
    }
}
