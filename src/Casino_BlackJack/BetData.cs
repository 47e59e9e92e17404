using UnityEngine;
using System.Collections.Generic;

namespace Casino_BlackJack
{
	/// <summary>
	/// Stores information about a player's current bet
	/// </summary>
	public class BetData
	{
		/// <summary>
		/// Total amount of the bet. chips holds its breakdown into denominations.
		/// </summary>
		public int value;
		public List<int> chips = new List<int>();
		
		public BetData(int value, List<int> chips)
		{
			this.chips = chips;
			this.value = value;
		}
	}
}
