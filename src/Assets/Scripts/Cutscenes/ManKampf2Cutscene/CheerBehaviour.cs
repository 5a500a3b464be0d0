/*
 * Once per state entry, near the end of the state, picks a random cheer variant; cheerModus resets
 * to 0 on entry.
 */
using UnityEngine;

public class CheerBehaviour : StateMachineBehaviour
{
    private bool sperre;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("cheerModus", 0);
        sperre = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!sperre)
        {
            if(stateInfo.normalizedTime > 0.9f)
            {
                // Integer Random.Range excludes 699, so 100–698 divided by 100 gives 1 to 6.
                animator.SetInteger("cheerModus", Random.Range(100, 699) / 100);
                sperre = true;
            }
        }
    }
}
