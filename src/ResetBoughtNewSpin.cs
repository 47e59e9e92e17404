using UnityEngine;

/// <summary>
/// Turn off the bought spin wheel bool when we are done showing the spin wheel, so we don't immediately show it the next time
/// we load the hub
/// </summary>
public class ResetBoughtNewSpin : StateMachineBehaviour {

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Cleared on entry, so a later hub load does not show the wheel again.
		animator.SetBool("BoughtNewSpin", false);
	}
}
