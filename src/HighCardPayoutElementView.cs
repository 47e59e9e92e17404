using UnityEngine;
using TMPro;

/// <summary>
/// One step of the hi-lo payout ladder: the amount reached at that step, a selector on the step
/// being played and a mark on the amount already won.
/// </summary>
public class HighCardPayoutElementView : MonoBehaviour
{
	[SerializeField] protected TextMeshProUGUI amountText;
	[SerializeField] protected GameObject currentSelector;
	[SerializeField] protected GameObject winningMark;

	public void SetDefaultWinningAmountText(int amount)
	{
		amountText.text = LabelComboView.processNumber(amount);
	}

	public void SetCurrentSelector()
	{
		currentSelector.SetActive(true);
	}

	public void SetThisWinningAmount()
	{
		currentSelector.SetActive(false);
		winningMark.SetActive(true);
	}

	public void ResetThisWinningAmount()
	{
		winningMark.SetActive(false);
	}

	public void ResetElements()
	{
		currentSelector.SetActive(false);
		winningMark.SetActive(false);
	}
}
