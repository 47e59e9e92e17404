/*
 * Plain mutable holder for a player's balance, VIP points and current winnings; all three start at
 * zero.
 */
using UnityEngine;

public class PlayerData
{
	private int playerBalance;
	private int vipPoints;
	private int currentWinnings;

	public PlayerData()
	{
	}

	public int PlayerBalance
	{
		get{ return playerBalance; }
		set{ playerBalance = value; }
	}

	public int VipPoints
	{
		get{ return vipPoints; }
		set{ vipPoints = value; }
	}

	public int CurrentWinnings
	{
		get{ return currentWinnings; }
		set{ currentWinnings = value; }
	}
}
