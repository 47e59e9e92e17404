// Stand-in for the Slots Creator package's win display and win data: part of a small working slot,
// written from the game's calls. SlotWins holds the last spin (SlotWinData) while its wins show;
// reset() clears it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SlotWins : MonoBehaviour
{
	public SlotWinData data;

	public void reset()
	{
		data = null;
	}
}

/// <summary>One spin: the bet taken, the symbols shown, the wins paid and their total.</summary>
public class SlotWinData
{
	/// <summary>A paid line (line is the line index) or scatter/bonus set (line is -1).</summary>
	public class Win
	{
		public int set;
		public int line;
		public int count;
		public int amount;
	}

	public int bet;
	/// <summary>[reel, row]: the symbol index shown.</summary>
	public int[,] symbols;
	public List<Win> wins = new List<Win>();
	public int won;

	/// <summary>The reels as rows of symbol indexes, then the wins, for the log.</summary>
	public override string ToString()
	{
		StringBuilder text = new StringBuilder("bet " + bet + ", reels");
		for (int row = 0; row < symbols.GetLength(1); row++)
		{
			text.Append(row == 0 ? " " : " / ");
			for (int reel = 0; reel < symbols.GetLength(0); reel++)
			{
				text.Append(reel == 0 ? "" : " ").Append(symbols[reel, row]);
			}
		}
		foreach (Win win in wins)
		{
			text.Append(win.line >= 0 ? ", line " + (win.line + 1) + ": " : ", ").Append(win.count + "x set " + win.set + " pays " + win.amount);
		}
		return text.Append(", won " + won).ToString();
	}
}
