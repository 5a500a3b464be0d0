/*
 * Wires one shared click handler onto the Button of whichever pause-menu object carries this
 * component, and picks the action by the object's name: pause, resume or quit through the player
 * camera's CameraLook. Awake also fills in the labels of the resume and quit objects from the GUI
 * text table.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButtons : MonoBehaviour
{
    private CameraLook cam;
    private Button btn;

    private void Awake() 
    {
        // The GUI strings are loaded first because the label lookups below index into
        // TextManager.gui.
        TextManager.GuiEinlesen();
        cam = GameObject.FindGameObjectWithTag("Spielercam").GetComponent<CameraLook>();
        btn = gameObject.GetComponent<Button>();

        btn.onClick.AddListener(TaskOnClick);
        if (gameObject.name.Equals("TextMeshProFortsetzen")){
            gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = TextManager.gui[23];
        }
        else if (gameObject.name.Equals("TextMeshProBeenden")){
            gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = TextManager.gui[24];
        }
    }

    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    void TaskOnClick(){
        if (gameObject.name.Equals("Pause")){
            cam.Pausieren();
        }else if (gameObject.name.Equals("TextMeshProFortsetzen")){
            cam.EndePause();
        }else if (gameObject.name.Equals("TextMeshProBeenden")){
            cam.Beenden();
        }
    }
}
