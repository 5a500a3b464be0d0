/*
 * Shows a background and a progress slider while a scene loads asynchronously, and holds
 * activation until loading is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Ladescreen : MonoBehaviour {

    public Slider slider;

    public GameObject hintergrund;

    private AsyncOperation async;

    /// <summary>
    /// Keeps Update idle until LadeScene has created async.
    /// </summary>
    private bool sperre = true;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (!sperre)
        {
            // With activation held back, progress stops at 0.9, so dividing by 0.9 maps it to 0–1;
            // for example, 0.45 shows as 0.5.
            slider.value = async.progress/.9f;
            if (async.progress >= .9f)
            {
                async.allowSceneActivation = true;
            }
        }
	}

    public void LadeScene(string s)
    {
        hintergrund.SetActive(true);
        slider.gameObject.SetActive(true);
        async = SceneManager.LoadSceneAsync(s);
        async.allowSceneActivation = false;
        sperre = false;
    }
}
