using UnityEngine;

/// <summary>
/// Die Statemaschine zum Ruecksetzen der Getroffenen Integerwerte.
/// </summary>
public class GegnerGetHit : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Both hit parameters are cleared on entering the hit state, so the same hit reaction is
        // not triggered again.
        animator.SetInteger("getroffenLinks", 0);
        animator.SetInteger("getroffenRechts", 0);
    }
}
