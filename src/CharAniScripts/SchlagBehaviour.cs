/*
 * Drives a three-hit sword combo from animator state callbacks. On entry and at fixed points of
 * normalized time it counts down the schlagen parameter, enables the sword collider and records
 * the active hit number on CharAni. It also flags forward movement in three time windows. On exit
 * it clears everything and calls EndeSchlagen. Each fallN flag makes its hit step run only once
 * per entry.
 */
using UnityEngine;

public class SchlagBehaviour : StateMachineBehaviour
{
    private bool fall1, fall2, fall3;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, 
                                         int layerIndex)
    {
        fall1 = true;
        fall2 = true;
        fall3 = true;
        // Entering uses up one from schlagen, and the two later steps use up more. Example:
        // schlagen 4 becomes 3 here, then 2 at 0.2 (schlagNr 2), then 1 at 0.48 (schlagNr 3).
        animator.SetInteger("schlagen", animator.GetInteger("schlagen") - 1);
        CharAni ch = animator.gameObject.GetComponent<CharAni>();
        ch.inCombo = true;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, 
                                          int layerIndex)
    {
        if (stateInfo.normalizedTime > 0.15f && fall1){
            fall1 = false;
            animator.gameObject.GetComponent<CharAni>().SetSchwertCollider(true);
            animator.gameObject.GetComponent<CharAni>().schlagNr = 1;
        }else if (stateInfo.normalizedTime > 0.2f && fall2){
            fall2 = false;
            animator.SetInteger("schlagen", animator.GetInteger("schlagen") - 1);
            animator.gameObject.GetComponent<CharAni>().SetSchwertCollider(true);
            if (animator.GetInteger("schlagen") > 0){
                animator.gameObject.GetComponent<CharAni>().schlagNr = 2;
            }
        }else if (stateInfo.normalizedTime > 0.48f && fall3){
            fall3 = false;
            animator.SetInteger("schlagen", animator.GetInteger("schlagen") - 1);
            animator.gameObject.GetComponent<CharAni>().SetSchwertCollider(true);
            if (animator.GetInteger("schlagen") > 0){
                animator.gameObject.GetComponent<CharAni>().schlagNr = 3;
            }
        }else if (stateInfo.normalizedTime > 0.2f && stateInfo.normalizedTime < 0.25f){ //Fliegen bei erstem...
            animator.gameObject.GetComponent<CharAni>().fliegNachVorne = true;
        }else if (stateInfo.normalizedTime > 0.4f && stateInfo.normalizedTime < 0.45f){ //zweiten
            animator.gameObject.GetComponent<CharAni>().fliegNachVorne = true;
        }else if (stateInfo.normalizedTime > 0.55f && stateInfo.normalizedTime < 0.7f){ //dritten
            animator.gameObject.GetComponent<CharAni>().fliegNachVorne = true;
        }else if (stateInfo.normalizedTime > 0.7f){
            animator.gameObject.GetComponent<CharAni>().SetSchwertCollider(false);
            animator.gameObject.GetComponent<CharAni>().fliegNachVorne = false;
        }else{
            animator.gameObject.GetComponent<CharAni>().fliegNachVorne = false;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, 
                                        int layerIndex)
    {
        // Resetting schlagen to 0 on exit keeps a leftover count from carrying into the next
        // combo.
        animator.SetInteger("schlagen", 0);
        CharAni ch = animator.gameObject.GetComponent<CharAni>();
        ch.SetSchwertCollider(false);
        ch.fliegNachVorne = false;
        ch.inCombo = false;
        ch.EndeSchlagen();
    }
}
