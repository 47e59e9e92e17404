/*
 * Level-up blocker that refuses as soon as a spin starts, and allows level-ups again
 * LevelUpDelayTime seconds after the spin completes.
 */
using System.Collections;
using UnityEngine;
using CallaZa;

public class SlotsLevelUpBlocker : BaseLevelUpBlocker, SpinStartAction, SpinCompleteAction, CompletableGameplayAction
{
	[SerializeField]
	private float LevelUpDelayTime = 0.5f;

	private bool m_bReadyForLevelUp = true;

	public int Priority
	{
		get
		{
			return 0;
		}
	}

	bool CompletableGameplayAction.Complete
	{
		get
		{
			return true;
		}
	}

	public override bool CanDisplayLevelUp()
	{
		return m_bReadyForLevelUp;
	}

	public void OnSpinStart()
	{
		m_bReadyForLevelUp = false;
	}

	public void OnSpinComplete()
	{
		// The delay comes from a coroutine, so it runs only while this component's GameObject is
		// active. With the default of 0.5, level-ups can show half a second after the reels stop.
		StartCoroutine(ReadyDelay(LevelUpDelayTime));
	}

	private IEnumerator ReadyDelay(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		m_bReadyForLevelUp = true;
	}
}
