using System.Collections.Generic;

namespace Casino_BlackJack
{
	/// <summary>
	/// One blackjack hand: its cards, its stake and how it ended.
	/// </summary>
	public class HandData
	{
		public const int BLACKJACK_VALUE = 21;

		public List<CardData> cards = new List<CardData>();
		public HandResult result = HandResult.None;
		public int bet;
		public int insurance;
		public bool isSplit;
		public bool isFinished;

		/// <summary>
		/// The best total: aces count 1, and one of them counts 11 when that does not pass 21.
		/// With visibleOnly a face-down card is left out.
		/// </summary>
		public int GetValue(bool visibleOnly = false)
		{
			int value = 0;
			bool hasAce = false;
			foreach (CardData card in cards)
			{
				if (visibleOnly && !card.isVisible)
					continue;
				value += card.values[0];
				hasAce |= card.HasValue(CardData.ELEVEN_VALUE);
			}
			if (hasAce && value + CardData.ELEVEN_VALUE - 1 <= BLACKJACK_VALUE)
				value += CardData.ELEVEN_VALUE - 1;
			return value;
		}

		/// <summary>
		/// True while an ace counts 11 in GetValue.
		/// </summary>
		public bool IsSoft(bool visibleOnly = false)
		{
			int hard = 0;
			foreach (CardData card in cards)
			{
				if (visibleOnly && !card.isVisible)
					continue;
				hard += card.values[0];
			}
			return GetValue(visibleOnly) != hard;
		}

		/// <summary>
		/// 21 with the first two cards; a split hand never counts as blackjack.
		/// </summary>
		public bool IsBlackjack()
		{
			return !isSplit && cards.Count == 2 && GetValue() == BLACKJACK_VALUE;
		}

		public bool IsBusted()
		{
			return GetValue() > BLACKJACK_VALUE;
		}

		/// <summary>
		/// The total as shown over the hand, face-down cards left out: a soft total under 21 shows
		/// both counts ("7/17"), any other total one number.
		/// </summary>
		public string GetValuesText()
		{
			int value = GetValue(true);
			if (IsSoft(true) && value < BLACKJACK_VALUE)
				return (value - (CardData.ELEVEN_VALUE - 1)) + "/" + value;
			return value.ToString();
		}
	}
}
