/*
 * Leaving the award display state sets the animator bool that moves the bonus display out.
 */
using UnityEngine;

public class BigSpinAwardDisplayAnimation : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool(BigSpinAnimationParameters.COLLECTION_MOVE_BONUS_OUT_BOOL, true);
	}
}
