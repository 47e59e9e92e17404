/*
 * Destroys the animated object once its state finishes a full playthrough.
 */
using UnityEngine;

public class DestroyOnFinish : StateMachineBehaviour {

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        // A normalized time of 1 or more means the state has completed at least one cycle.
        if(stateInfo.normalizedTime >=1)
            Destroy(animator.gameObject);
    }
}
