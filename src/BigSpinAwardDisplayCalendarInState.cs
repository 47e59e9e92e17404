/*
 * Leaving the calendar-in state clears the animator bool that moves the wheel out.
 */
using UnityEngine;

public class BigSpinAwardDisplayCalendarInState : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool(BigSpinAnimationParameters.COLLECTION_MOVE_WHEEL_OUT_BOOL, false);
	}
}
