/*
 * Once per pass through an animator state, swaps which shield object on the character's CharAni is
 * visible. The armed shield is shown when the armed parameter is true, and the unarmed one
 * otherwise.
 */
using UnityEngine;

public class SchildArmed : StateMachineBehaviour
{
    private bool gemacht;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, 
                                         int layerIndex)
    {
        gemacht = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, 
                                          int layerIndex)
    {
        // The swap waits until 60 percent of the clip. gemacht, reset on each state entry, stops
        // it from repeating on later frames or when the clip loops.
        if (stateInfo.normalizedTime > 0.6f && !gemacht){
            if (animator.GetBool("armed")){
                animator.gameObject.GetComponent<CharAni>().schildArmed.SetActive(true);
                animator.gameObject.GetComponent<CharAni>().
                         schildUnarmed.SetActive(false);
            }else{
                animator.gameObject.GetComponent<CharAni>().schildArmed.SetActive(false);
                animator.gameObject.GetComponent<CharAni>().
                         schildUnarmed.SetActive(true);
            }
            gemacht = true;
        }
    }
}
