/*
 * Overlay that waits for a number of conditions. Activate adds to the required count and shows the
 * overlay. Each ConditionCompleted call counts one condition, and reaching the count calls
 * Complete, which resets both counters, hides the overlay and fires OnComplete. For example,
 * Activate(2) followed by two ConditionCompleted calls completes on the second call.
 */
using System;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	[SerializeField]
	private int conditions;

	[SerializeField]
	private int completedConditions;

	public event Action OnComplete;

	private void Update()
	{
		// Covers a count reached without a ConditionCompleted call, such as Activate(0). It fires
		// on the next frame while the overlay is active.
		if (completedConditions >= conditions)
		{
			Complete();
		}
	}

	public void Activate(int conditionsRequired)
	{
		conditions += conditionsRequired;
		base.gameObject.SetActive(true);
	}

	public void ConditionCompleted()
	{
		// With both counters at zero, nothing is pending, so the call is ignored.
		if (conditions != 0 || completedConditions != 0)
		{
			completedConditions++;
			if (completedConditions >= conditions)
			{
				Complete();
			}
		}
	}

	private void Complete()
	{
		// Reset and hidden before OnComplete runs, so a handler can call Activate again.
		conditions = (completedConditions = 0);
		base.gameObject.SetActive(false);
		if (this.OnComplete != null)
		{
			this.OnComplete();
		}
	}
}
