using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// One row of the pay table: the hand's name and what it pays at each bet step.
/// </summary>
public class LabelComboView : MonoBehaviour
{
	[SerializeField] protected TextMeshProUGUI comboNameText;

	/// <summary>
	/// One text per bet step, 0 to RulesData.MAXBET.
	/// </summary>
	[SerializeField] protected TextMeshProUGUI[] payoutTexts;

	/// <summary>
	/// Shows the hand's name and, per bet step, its payout: the row's odds times that step's wager.
	/// </summary>
	public void FillText(CardComboTypeData combo, BetData baseWagers)
	{
		comboNameText.text = combo.Name;
		for (int i = 0; i < payoutTexts.Length; i++)
		{
			payoutTexts[i].text = processNumber(combo.Payout.GetBetValue(i) * baseWagers.GetBetValue(i));
		}
	}

	public void LineUpComboPayout(int column, Color color)
	{
		comboNameText.color = color;
		payoutTexts[column].color = color;
	}

	/// <summary>
	/// Chips as shown to the player, with thousands grouped: 12345 gives "12,345".
	/// </summary>
	public static string processNumber(int number)
	{
		return number.ToString("#,##0");
	}

	/// <summary>
	/// Rounds an amount to the nearest multiple of step: 130 to 50 gives 150.
	/// </summary>
	public static int processNumberTo(float number, int step)
	{
		return Mathf.FloorToInt(number / step + 0.5f) * step;
	}
}
