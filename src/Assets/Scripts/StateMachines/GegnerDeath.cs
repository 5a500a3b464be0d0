using UnityEngine;

/// <summary>
/// Die Statemaschine zum automatischen Loeschen von Gegnern nach Todesanimation.
/// </summary>
public class GegnerDeath : StateMachineBehaviour
{
    /// <summary>
    /// The flag is reset on every state entry, so each death plays the heart spawn exactly once.
    /// </summary>
    bool fall1;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        fall1 = true;
    }

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Spawns the heart at 90% of the death clip. Gegner then destroys the enemy 0.2 seconds
        // later.
        if (stateInfo.normalizedTime > .9f && fall1)
        {
            fall1 = false;
            animator.gameObject.GetComponent<Gegner>().SpawnHerz();
        }
    }

}
