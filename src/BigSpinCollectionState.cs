/*
 * Entering the collection state sets ReadyToCollect, which BigSpinManager.CollectTotal requires.
 * An FTUE_SPIN also stores the BIG_SPIN_COMPLETE FTUE state.
 */
using UnityEngine;

public class BigSpinCollectionState : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        BigSpinDataModel.ReadyToCollect = true;

        if(BigSpinDataModel.BigSpinType == BigSpinTypes.FTUE_SPIN)
        {
            PersistentDataManager.SetFTUEState(PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE);
        }
	}

}
