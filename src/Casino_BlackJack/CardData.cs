using UnityEngine;
using System.Collections.Generic;

// http://en.wikipedia.org/wiki/Standard_52-card_deck

namespace Casino_BlackJack
{
	/// <summary>
	/// Data type of card, containing suit and values.
	/// </summary>
	public class CardData
	{
		public const int TEN_VALUE = 10;
		public const int ELEVEN_VALUE = 11;
		
		public Suits suit;
		public Symbols symbol;
		public List<int> values = new List<int>();
		public bool isVisible = true;
		
		public CardData()
		{
		}
		
		public CardData(Suits suit, Symbols symbol)
		{
			this.suit = suit;
			this.symbol = symbol;
			
			switch(symbol)
			{
				// An ace holds both 1 and 11, and the hand scoring chooses between them.
				case Symbols.Symbol_A:
					values.Add(1);
					values.Add(ELEVEN_VALUE);
					break;
				case Symbols.Symbol_J:
				case Symbols.Symbol_Q:
				case Symbols.Symbol_K:
					values.Add(TEN_VALUE);
					break;
				default:
					// Number symbols take their enum index plus 1 as their value, so the enum
					// order must follow face value.
					values.Add((int)symbol + 1);
					break;
			}
		}
		
		public CardData Clone()
		{
			// The clone shares the values list with the original, and isVisible resets to true.
			return new CardData{suit = this.suit, symbol = this.symbol, values = this.values};
		}

		public bool HasValue(int value)
		{
			return this.values.Contains(value);
		}

		/// <summary>
		/// We want to be able to store cards as a single digit 
		/// value, rather than string or type. This will take care of
		/// that conversion
		/// </summary>
		/// <returns>
		/// The int representation.
		/// </returns>
		public int GetIntRepresentation()
		{
			//http://en.wikipedia.org/wiki/Standard_52-card_deck
			//http://difa.unige.it/translation/eni/deck-52-card/
			
			int intVal = ((int)this.suit-1);
			intVal = intVal * 13;
			
			intVal += (int)this.symbol+1;
			
			return intVal;
		}
	}
}
