/*
 * Level-up blocker that refuses from the moment a slot transition becomes pending until that
 * transition completes. Its Priority is 1, and it always reports itself complete.
 */
using CallaZa;

public class SlotBehaviorTransitionLevelUpBlocker : BaseLevelUpBlocker, TransitionPendingAction, TransitionCompleteAction, CompletableGameplayAction
{
	private bool m_bDisplayLevelUp = true;

	public int Priority
	{
		get
		{
			return 1;
		}
	}

	bool CompletableGameplayAction.Complete
	{
		get
		{
			return true;
		}
	}

	public void OnTransitionPending()
	{
		m_bDisplayLevelUp = false;
	}

	public void OnTransitionComplete()
	{
		m_bDisplayLevelUp = true;
	}

	public override bool CanDisplayLevelUp()
	{
		return m_bDisplayLevelUp;
	}
}
