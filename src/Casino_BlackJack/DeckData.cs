using UnityEngine;
using System.Collections.Generic;

//http://en.wikipedia.org/wiki/Standard_52-card_deck
namespace Casino_BlackJack
{
	/// <summary>
	/// A data type for the deck of cards, that holds no state. We do not save the state of the deck
	/// or the "current" card, rather we keep the deck and hand out shuffled copies of it.
	/// </summary>
	public class DeckData
	{
		private List<CardData> _cards = new List<CardData>();
	
	    ///<summary>
	    /// Initializes a new instance of the <see cref="Casino_BlackJack.DeckData"/> class.
       ///</summary>
		/// <returns>
		/// The cards and stores them in the constructor. It's a lot easier to just use the constructor
		/// rather than force implementing classes to call a getCards() method and override another method
		/// to Get the size of the deck of cards.
		/// </returns>
		public DeckData()
		{
			// Kind of gross, but we're manually creating the data types here
			// the other options is to do what we'd otherwise do in a serialized
			// file.
		
			// Left out Suits.NOSUIT
			for(int i=1;i<5;i++)
			{
				Suits suit = (Suits)i;
		
				// Left out Symbols.NOSYMBOL
				for(int k=1;k<14;k++)
				{
					Symbols symbol = (Symbols)k;
                    CardData newCard = new CardData(suit, symbol);
		
					_cards.Add(newCard);
				}
			}
		}
		
		/// <summary>
		/// Gets the shuffled cards.
		/// </summary>
		/// <returns>
		/// The shuffled cards, and clones the cards, so that they don't use the same reference to 
		/// the original cards
		/// </returns>
		public List<CardData> GetShuffledCards()
		{
			// Cards are cloned, so callers can change isVisible without affecting the stored deck.
			// The values lists are still shared.
			List<CardData> cards = Shuffler.ShuffleList(_cards);
			List<CardData> clonedCards = new List<CardData>();

			foreach(CardData card in cards)
			{
				clonedCards.Add(card.Clone());
			}
			
			return clonedCards;
		}

	}
}
