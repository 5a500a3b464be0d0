using UnityEngine;

/// <summary>
/// Die Statemaschine zum Schalten des Komplettcolliders als Waffencollider.
/// </summary>
public class SchlagenGegner : StateMachineBehaviour
{
    /// <summary>
    /// The flag limits arming to one time per swing and is reset on each state entry.
    /// </summary>
    private bool sperre;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<Gegner>().SchlagAnfang();
        sperre = false;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The weapon collider is armed once at 35% of the swing, and only if the attack button is
        // showing.
        if (stateInfo.normalizedTime > .35f && !sperre)
        {
            sperre = true;
            if (animator.gameObject.GetComponent<Gegner>().buttonOn)
            {
                animator.gameObject.GetComponent<Gegner>().ColOn();
            }
            
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // On leaving the swing, the button is hidden and the collider is turned off, even if the
        // swing was interrupted.
        animator.gameObject.GetComponent<Gegner>().SchlagEnde();
        animator.gameObject.GetComponent<Gegner>().ColOff();

    }
}
