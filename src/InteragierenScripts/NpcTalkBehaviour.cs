/*
 * When the talk animation state is left, tells the object's Interagieren component that talking
 * has ended.
 */
using UnityEngine;

public class NpcTalkBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, 
                                     int layerIndex)
    {
        animator.gameObject.GetComponent<Interagieren>().TalkAnimationEnde();
    }
}
