/*
 * Flies the active friend pictures in one at a time, in index order. Each update fetches the
 * mediator for the current index and sets AnimatorIn until its animator reports
 * facebookContainer_In. The index advances once that clip passes the mediator's
 * TimeToStartNextAnim, or at once if it has no FriendData, so the clips overlap. When no mediator
 * is found or its Index exceeds the friend count, the state waits for the last picture's clip to
 * pass 1. It then fires the fly-in-complete trigger.
 */
using UnityEngine;

public class BigSpinFacebookFriendState : StateMachineBehaviour
{
    /// <summary>
    /// Shared by all instances and hashed on first entry; -1 means not yet computed.
    /// </summary>
    static int AnimStateContainerInHash = -1;
    static int AnimStateContainerIdleHash = -1;
    static readonly int ANIM_LAYER = 0;

    private int m_CurIndex;
    private bool m_bComplete;

    private FacebookProfileAnimationContainerMediator m_curMediator;
    private FacebookProfileAnimationContainerMediator m_lastMediator;

    public int NumFriends
    {
        get
        {
            return (int)FacebookManager.FriendCount;
        }
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        BigSpinDataModel.ResetFriendPicMediators();

        m_curMediator = null;
        m_lastMediator = null;

        m_bComplete = false;
        m_CurIndex = 0;

        if (AnimStateContainerInHash == -1)
        {
            AnimStateContainerInHash = Animator.StringToHash("facebookContainer_In");
        }

        if (AnimStateContainerIdleHash == -1)
        {
            AnimStateContainerIdleHash = Animator.StringToHash("facebookContainer_idle");
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_bComplete == false)
        {
            // A new fetch happens only after the index moves, and the previous mediator is kept so
            // the finish can wait on its clip.
            if (m_curMediator == null || m_curMediator.Index != m_CurIndex)
            {
                m_lastMediator = m_curMediator;
                m_curMediator = BigSpinDataModel.GetActiveFriendPicMediatorForIndex(m_CurIndex);
            }

            // The test uses >, so a mediator whose Index equals NumFriends still plays.
            if (m_curMediator == null || m_curMediator.Index > NumFriends)
            {
                m_bComplete = true;
            }
            else
            {
                if (m_curMediator.Anim.GetCurrentAnimatorStateInfo(ANIM_LAYER).shortNameHash == AnimStateContainerInHash)
                {
                    if (m_curMediator.FriendData == null ||
                        m_curMediator.Anim.GetCurrentAnimatorStateInfo(ANIM_LAYER).normalizedTime > m_curMediator.TimeToStartNextAnim)
                    {
                        ++m_CurIndex;
                    }
                }
                else
                {
                    // AnimatorIn is set on each update until the animator reports the In state,
                    // since the transition only shows up in a later frame.
                    m_curMediator.Anim.SetTrigger("AnimatorIn");
                }
            }
        }
        else
        {
            if(m_lastMediator != null)
            {
                if(m_lastMediator.Anim.GetCurrentAnimatorStateInfo(ANIM_LAYER).normalizedTime > 1)
                {
                    m_lastMediator = null;
                }
            }
            else
            {
                animator.SetTrigger(BigSpinAnimationParameters.FACEBOOK_FRIEND_FLY_IN_COMPLETE_TRIGGER);
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
