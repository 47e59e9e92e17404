// Stand-in for the Slots Creator package's SlotCredits, as the game changed it (GetMaxBet, a static
// depositCredits that pays the player): part of a small working slot, written from the game's
// calls. The credits are the player's chips (PersistentDataManager); the bet is a bet per line,
// chosen from betPerLineChoices, times the lines played.
using UnityEngine;

public class SlotCredits : MonoBehaviour
{
	public int[] betPerLineChoices = new int[] { 1, 2, 5, 10 };
	public int betPerLine;
	public int linesPlayed;

	/// <summary>Starts at the first bet choice and all the slot's lines, unless the scene set them.</summary>
	void Start()
	{
		if (betPerLine <= 0 && betPerLineChoices.Length > 0)
		{
			betPerLine = betPerLineChoices[0];
		}
		if (linesPlayed <= 0 || linesPlayed > Slot.Instance.lines.Count)
		{
			linesPlayed = Slot.Instance.lines.Count;
		}
	}

	public static void depositCredits(int amount)
	{
		PersistentDataManager.ModifyChipCount(amount);
	}

	public int totalBet()
	{
		return betPerLine * linesPlayed;
	}

	public int GetMaxBet()
	{
		return System.Linq.Enumerable.Max(betPerLineChoices) * Slot.Instance.lines.Count;
	}

	// The bet and line buttons' targets; the bet stays while the reels spin.

	public void incBetPerLine()
	{
		changeBetPerLine(1);
	}

	public void decBetPerLine()
	{
		changeBetPerLine(-1);
	}

	public void incLinesPlayed()
	{
		changeLinesPlayed(1);
	}

	public void decLinesPlayed()
	{
		changeLinesPlayed(-1);
	}

	void changeBetPerLine(int step)
	{
		int choice = System.Array.IndexOf(betPerLineChoices, betPerLine) + step;
		if (Slot.Instance.state == SlotState.spinning || choice < 0 || choice >= betPerLineChoices.Length)
		{
			return;
		}
		betPerLine = betPerLineChoices[choice];
		Slot.raiseBetEvent(false, step > 0, betPerLine);
	}

	void changeLinesPlayed(int step)
	{
		int lines = linesPlayed + step;
		if (Slot.Instance.state == SlotState.spinning || lines < 1 || lines > Slot.Instance.lines.Count)
		{
			return;
		}
		linesPlayed = lines;
		Slot.raiseBetEvent(true, step > 0, linesPlayed);
	}
}
