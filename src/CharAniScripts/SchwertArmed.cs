/*
 * Once per pass through an animator state, swaps which sword object on the character's CharAni is
 * visible, following the armed parameter: the armed sword when it is true, the unarmed one when it
 * is false.
 */
using UnityEngine;

public class SchwertArmed : StateMachineBehaviour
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
        // The swap waits until 80 percent of the clip. gemacht, cleared on entry, limits it to one
        // swap per entry even if the clip loops.
        if (stateInfo.normalizedTime > 0.8f && !gemacht){
            if (animator.GetBool("armed")){
                animator.gameObject.GetComponent<CharAni>().schwertArmed.SetActive(true);
                animator.gameObject.GetComponent<CharAni>().
                         schwertUnarmed.SetActive(false);
            }else{
                animator.gameObject.GetComponent<CharAni>().schwertArmed.SetActive(false);
                animator.gameObject.GetComponent<CharAni>().
                         schwertUnarmed.SetActive(true);
            }
            gemacht = true;
        }
    }
}
