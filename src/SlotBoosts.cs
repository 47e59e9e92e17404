/*
 * Computes the chips-won boost for an amount and triggers charm chip effects when the bonus is
 * positive. It returns the bonus alone, not the total.
 */
using UnityEngine;

public class SlotBoosts
{
	public static int ApplyChipsWonBoost(int amount)
	{
        int bonus = BoostManager.GetBonusValue(amount, Boost.EffectType.CHIPS_WON);
		if(bonus > 0)
		{
			CharmManager.CharmEffectProcChips(bonus);
		}
		Debug.LogFormat("Bonus credits {0}", bonus);
		return bonus;
	}
}
