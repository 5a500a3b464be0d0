using UnityEngine;

/// <summary>
/// Regelt, wie die Tueren aufgehen oder sich Schluesseln verhalten.
/// </summary>
public class DoorLogik : MonoBehaviour
{
    private StehendInteragieren door;


	// Use this for initialization
	void Start ()
	{
	    // PlayerPrefs.GetInt returns 0 for a missing key, so a door that was never opened falls
	    // through to the key checks.
	    door = gameObject.GetComponent<StehendInteragieren>();
        // Tueren, die schon einmal offen waren, bekommen als START-Zeile die Info "Ist Offen"
        if (PlayerPrefs.GetInt(gameObject.name) > 0)
        {
            door.zeilenIndices.Clear();
            door.zeilenIndices.Add(0);

        }
        // Tueren mit einer Zeilensequenz 1 aus, brauchen normale Schluessel, die bei Verwendung verschwinden.
        else if (door.zeilenIndices.Contains(1))
        {
             if (PlayerPrefs.GetInt("keys") > 0)
            {
                door.zeilenIndices.Clear();
                door.zeilenIndices.Add(3);
            }
        }

        // Tueren die eine Zeilensequenz 2 haben, brauchen besondere Schluessel, die nicht verschwinden.
        else if (door.zeilenIndices.Contains(2))
        { 
            if (PlayerPrefs.GetInt("grosserKey") > 0)
            {
                door.zeilenIndices.Clear();
                door.zeilenIndices.Add(3);
            }
        }
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
