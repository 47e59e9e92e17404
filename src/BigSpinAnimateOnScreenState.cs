/*
 * Entering the on-screen state turns on the input catcher and sets the collection bools so the
 * wheel moves out and the bonus stays in. It also plays the marquee fanfare for bought spins. For
 * a bought spin only, once this state's clip first reaches its end, the buy-spin panel is
 * triggered to animate in, once per entry.
 */
using UnityEngine;

public class BigSpinAnimateOnScreenState : StateMachineBehaviour
{
    [SerializeField]
    private AudioClip BigSpinMarqueeFanfare;

    /// <summary>
    /// Reset on every entry, so the buy-spin in-trigger fires once per entry rather than on every
    /// update after normalizedTime passes 1.
    /// </summary>
    private bool m_bBuySpinAnimationStarted;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_bBuySpinAnimationStarted = false;

        if(BigSpinDataModel.InputCatcher != null)
            BigSpinDataModel.InputCatcher.SetActive(true);

        animator.SetBool(BigSpinAnimationParameters.COLLECTION_MOVE_WHEEL_OUT_BOOL, true);
        animator.SetBool(BigSpinAnimationParameters.COLLECTION_MOVE_BONUS_OUT_BOOL, false);

        if(BigSpinMarqueeFanfare != null && BigSpinDataModel.BigSpinType == BigSpinTypes.BOUGHT_SPIN)
            SFXPlayer.Instance.PlayClip(BigSpinMarqueeFanfare);
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (BigSpinDataModel.BigSpinType == BigSpinTypes.BOUGHT_SPIN && !m_bBuySpinAnimationStarted &&
            stateInfo.normalizedTime >= 1.0)
        {
            m_bBuySpinAnimationStarted = true;

            if(BigSpinDataModel.BuySpin != null && BigSpinDataModel.BuySpin.Anim != null)
            {
                // Clearing a pending out trigger first stops a leftover BuySpinOut from pulling
                // the panel back out right after it comes in.
                BigSpinDataModel.BuySpin.Anim.ResetTrigger(BuySpinAnimationParameters.BUY_SPIN_OUT_TRIGGER);
                BigSpinDataModel.BuySpin.Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_IN_TRIGGER);
            }
        }
    }
}
