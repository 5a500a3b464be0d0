using UnityEngine;

public class ArgueBehaviour : StateMachineBehaviour {

    private Cutscene1 cutscene;

    /// <summary>
    /// Each flag starts true and is cleared once its step has fired and never set back, so each
    /// step runs at most once per behaviour instance.
    /// </summary>
    bool fall1 = true;
    bool fall2 = true;
    bool fall3 = true;
    bool fall4 = true;
    bool fall5 = true;
    bool fall6 = true;
    bool fall7 = true;
    bool fall8 = true;
    bool fall9 = true;
    bool fall10 = true;
    bool fall11 = true;

    /// <summary>
    /// Caches Cutscene1 on entering the state, before OnStateUpdate needs it.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        cutscene = animator.gameObject.GetComponent<Cutscene1>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The else-if chain fires at most one step per update. If a frame jumps past several
        // thresholds, the skipped steps fire in order on the following updates.
        if (stateInfo.normalizedTime > 0.03f && fall1) {
            fall1 = false;
            cutscene.Teil1();
        }
        else if (stateInfo.normalizedTime > 0.11f && fall2) {
            fall2 = false;
            // Coroutines are started on the Cutscene1 component, because a StateMachineBehaviour
            // is not a MonoBehaviour and cannot run them itself.
            cutscene.StartCoroutine(cutscene.Teil2());
        }
        else if (stateInfo.normalizedTime > 0.2f && fall3) {
            fall3 = false;
            cutscene.TeilFadeOut();
        }
        else if (stateInfo.normalizedTime > 0.23f && fall4) {
            fall4 = false;
            // The argument selects the TextManager.vater line to print.
            cutscene.TeilFadeIn(2);
        }
        else if (stateInfo.normalizedTime > 0.3f && fall5) {
            fall5 = false;
            cutscene.TeilFadeOut();
        }
        else if (stateInfo.normalizedTime > 0.36f && fall6) {
            fall6 = false;
            cutscene.TeilFadeIn(3);
        }
        else if (stateInfo.normalizedTime > 0.53f && fall7) {
            fall7 = false;
            cutscene.TeilFadeOut();
        }
        else if (stateInfo.normalizedTime > 0.58f && fall8) {
            fall8 = false;
            cutscene.TeilFadeIn(4);
        }
        else if (stateInfo.normalizedTime > 0.64f && fall9) {
            fall9 = false;
            cutscene.TeilFadeOut();
        }
        else if (stateInfo.normalizedTime > 0.69f && fall10) {
            fall10 = false;
            cutscene.TeilFadeIn(5);
        }
        else if (stateInfo.normalizedTime > 0.95f && fall11) {
            fall11 = false;
            cutscene.TeilFadeOut();
            cutscene.StartCoroutine(cutscene.VaterEnde());
        }
    }
}
