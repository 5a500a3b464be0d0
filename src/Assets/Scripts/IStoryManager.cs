using UnityEngine;

//Ein Storymanager sitzt auf der Spielercam und erfaehrt, wenn etwas mit einem Interactable passiert
public interface IStoryManager
{
    void HatInteragiert(GameObject g);

    void InteraktionBegonnen(GameObject g);
}
