using System.Collections.Generic;

namespace Casino_BlackJack
{
	/// <summary>
	/// The player's seat: one hand, or several after splits, in the order they are played.
	/// </summary>
	public class SeatData
	{
		public List<HandData> hands = new List<HandData>();
	}
}
