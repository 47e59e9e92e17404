/*
 * Entering the wheel-spinning state sets the data model's BeginWheelSpin flag.
 */
using UnityEngine;

public class BigSpinWheelSpinningState : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        BigSpinDataModel.BeginWheelSpin = true;
	}
}
