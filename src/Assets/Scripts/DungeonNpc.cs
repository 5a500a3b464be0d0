/*
 * Restores an NPC's saved state from PlayerPrefs flags when the scene starts. If the guarding
 * enemies were defeated earlier, they are removed and the NPC is shown rescued. Once BuchErhalten
 * is set, some NPCs, picked by object name, get different dialogue line indices. Update watches
 * both enemies and, when both are gone, saves the defeat and makes the NPC interactable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Regelt, wer NPC ist und wer ein Gegner.
/// </summary>
public class DungeonNpc : MonoBehaviour
{
    // GegnerSpecifisch
    public GameObject gegner1;

    public GameObject gegner2;

    public bool gegnerVorhanden;

	// Use this for initialization
	void Start ()
	{
	    // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh save takes the else branch.
	    if (PlayerPrefs.GetInt("LaborGegnerTot") > 0)
        {
            if (gegnerVorhanden)
            {
                Destroy(gegner1);
                Destroy(gegner2);
                gameObject.GetComponent<Animator>().SetBool("gerettet", true);
                gameObject.GetComponent<BoxCollider>().enabled = true;
            }
	    }
        else if (gegnerVorhanden)
        {
            // While the enemies are alive, the collider stays off, so the NPC cannot be interacted
            // with until Update enables it.
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }

	    if (PlayerPrefs.GetInt("BuchErhalten") > 0)
	    {
	        if (gameObject.name.Equals("Zauberer"))
	        {
	            // Index 2 is removed before index 0 so that both positions refer to the original
	            // list; removing 0 first would shift a different entry into slot 2. The list needs
	            // at least three entries.
	            gameObject.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(2);
	            gameObject.GetComponent<StehendInteragieren>().zeilenIndices.RemoveAt(0);
	        }

	        if (gameObject.name.Equals("Golem1"))
	        {
	            List<int> list = gameObject.GetComponent<StehendInteragieren>().zeilenIndices;
	            list.Clear();

                if (PlayerPrefs.GetInt("EisenErhalten") == 0)
                {
                    list.Add(68);
                    list.Add(69);
                    list.Add(70);
                    list.Add(71);
                }
                else
                {
                    list.Add(72);
                }
	            

	        }

            if (gameObject.name.Equals("Golem2"))
            {
                List<int> list = gameObject.GetComponent<StehendInteragieren>().zeilenIndices;
                list.Clear();
                if (PlayerPrefs.GetInt("EisenErhalten") == 0)
                {
                    list.Add(73);
                    list.Add(74);
                }
                else if (PlayerPrefs.GetInt("grosserKey") == 0)
                {
                    list.Add(75);
                    list.Add(76);
                    list.Add(77);
                }
                else
                {
                    list.Add(78);
                }
                

            }
	    }

	}
	
	// Update is called once per frame
	void Update () {
        if (!gegnerVorhanden)
        {
            return;
        }
        // Destroyed Unity objects compare equal to null, so this holds once both enemies are
        // destroyed or were never assigned. It then repeats every frame.
        if (gegner1 == null && gegner2 == null)
        {
            // The object named FrauBedroht does not set the shared LaborGegnerTot flag, so its
            // rescue alone does not make Start remove enemies on later loads.
            if (!gameObject.name.Equals("FrauBedroht"))
            {
                PlayerPrefs.SetInt("LaborGegnerTot", 1);
            }
            
            gameObject.GetComponent<Animator>().SetBool("gerettet", true);

            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
	}
}
