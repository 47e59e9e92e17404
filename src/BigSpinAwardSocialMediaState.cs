using UnityEngine;

public class BigSpinAwardSocialMediaState : StateMachineBehaviour
{	
    private IFacebookFriendMotionController curController;
    private IFacebookFriendMotionController prevController;
    // Wait until all of the pics move off the phone, and make sure they move in the same direction
    // Update the counter, set the starting incrementing value to a single chip
    // This could also move into the Update loop if it applies to chips on one screen
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        curController = null;
        prevController = null;

        FacebookProfileAnimationContainerMediator theLeftMost = BigSpinDataModel.GetLeftMostActiveFriendPicMediator();
        if (theLeftMost != null)
        {
            curController = theLeftMost.MotionController;
        }

        if (curController != null)
        {
            curController.StartMotionToTarget(BigSpinDataModel.FriendVanishAnchor);
        }
	}

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (curController != null)
        {
            // StartNext lets the following picture start while the previous one is still moving;
            // prevController tracks it until Complete.
            if (curController.StartNext())
            {
                prevController = curController;

                FacebookProfileAnimationContainerMediator theLeftMost = BigSpinDataModel.GetLeftMostActiveFriendPicMediator();
                curController = theLeftMost == null ? null : theLeftMost.MotionController;
                if (curController != null)
                {
                    curController.StartMotionToTarget(BigSpinDataModel.FriendVanishAnchor);
                }
            }
        }
        else if (prevController == null)
        {
            animator.SetTrigger(BigSpinAnimationParameters.AWARD_SOCIAL_MEDIA_COMPLETE_TRIGGER);
        }
        else if (prevController.Complete())
        {
            prevController = null;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
