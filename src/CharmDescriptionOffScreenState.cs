/*
 * Once its animation state has finished playing, asks the animated object to run RefreshText on
 * every update.
 */
using UnityEngine;

public class CharmDescriptionOffScreenState : StateMachineBehaviour {

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if( stateInfo.normalizedTime >= 1.0f ){
			animator.gameObject.SendMessage("RefreshText");
		}
	}
}
