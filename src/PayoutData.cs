/*
 * Bet data extended with a VIP points table, copied element by element on set and read by
 * multiplier index.
 */
using UnityEngine;

public sealed class PayoutData : BetData
{
	private int[] vipPoints;

	public PayoutData() : base()
	{
	}

	public void SetVipPointsPayout(int[] newVipPoints)
	{
		vipPoints = new int[newVipPoints.Length];
		for (int i = 0; i < vipPoints.Length; ++i)
			vipPoints[i] = newVipPoints[i];		
	}

	public int GetVipPointsPayout(int currentMultiplier)
	{
		return vipPoints[currentMultiplier];
	}
}
