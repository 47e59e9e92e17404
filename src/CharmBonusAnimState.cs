/*
 * Deactivates and destroys the animated object when its animator exits the state that carries this
 * behaviour.
 */
using UnityEngine;

public class CharmBonusAnimState : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.gameObject.SetActive( false );
		GameObject.Destroy( animator.gameObject );
	}

}
