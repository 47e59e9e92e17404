/*
 * When the big spin leaves its off-screen state, every calendar animator is told its animation is
 * complete. The main animator's spin triggers and skip flag are cleared, the purchase offer is
 * dropped, the input catcher is hidden and the chip award amounts are reset.
 */
using UnityEngine;

public class BigSpinAnimateOffScreenState : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // ensure the chip counters stop rolling
        foreach (Animator a in BigSpinDataModel.CalendarAnims)
        {
            a.SetTrigger("AnimationComplete");
        }

        // A trigger still set on exit would fire the next time its transition became reachable, so
        // each of these is cleared before the next spin.
        animator.ResetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.TAP_TO_SPIN_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.WHEEL_SPIN_COMPLETE_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.DAY_COUNT_COMPLETE_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.FACEBOOK_FRIEND_FLY_IN_COMPLETE_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.AWARD_COLLECTED_TRIGGER);
        animator.ResetTrigger(BigSpinAnimationParameters.PURCHASE_SPIN_CANCELLED_TRIGGER);
        animator.SetBool(BigSpinAnimationParameters.PLAYER_TRIGGERED_SKIP_TO_END_BOOL, false);

        BigSpinDataModel.PurchaseOptionConfig = null;

        if(BigSpinDataModel.InputCatcher != null)
            BigSpinDataModel.InputCatcher.SetActive(false);

        BigSpinDataModel.ResetChipAwardAmounts();
     }
}
