/*
 * Builds a card list from deck rule names, then hands out shuffled copies of it with optional
 * golden cards. Each rule in the constructor either appends cards to the shared _cards list or
 * rewrites cards already in it, so rules take effect in array order. GetShuffledCards shuffles
 * that list, clones every card and flags randomly chosen positions on the clones as golden.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckData
{
	protected string[] deckRules;

	private List<CardData> _cards = new List<CardData>();

	public DeckData()
	{
		InitDefaultCards();
	}

	public DeckData(string[] deckRules)
	{
		this.deckRules = deckRules;
		// Order matters: the wild rules only convert cards already added, so a wild rule listed
		// before "52" changes nothing, and listing "52" twice adds a second 52 cards.
		foreach(string ruleName in deckRules)
		{
			switch(ruleName)
			{
				// Any unrecognised rule name falls through to the full-deck case.
				default:
				case GameCoreData._52DeckKEY:
					InitDefaultCards();
					break;
				case GameCoreData._2JokerKEY:
					InitJokers(2);
					break;
				case GameCoreData._1JokerKEY:
					InitJokers(1);
					break;
				case GameCoreData._2AllWildKEY:
					InitWildDeuces();
					break;
				case GameCoreData._AcesWildKEY:
					InitWildAces();
					break;
			}
		}
	}

	public string[] DeckRules
	{
		get { return deckRules; }
		set { deckRules = value; }
	}

	public List<CardData> Cards
	{
		get { return _cards; }
		set { _cards = value; }
	}

    
	protected void InitDefaultCards()
	{
		// Four suit indices times ranks 1 to 13, cast to the enums, give 4 x 13 = 52 cards.
		for (int suitIndex = 0; suitIndex < 4; suitIndex++)
		{
			Suit newsuit = (Suit)suitIndex;
			for (int cardIndex = 1; cardIndex < 14; cardIndex++)
			{
				Value newValue = (Value)cardIndex;
				CardData newCard = new CardData(newsuit, newValue);
				_cards.Add(newCard);
			}
		}
	}

	protected void InitJokers(int count = 2)
	{
Debug.Log ("InitJokers" + count.ToString());
		for (int jokerIndex = 0; jokerIndex < count; jokerIndex++)
		{
			CardData newJoker = new CardData(Suit.JOKERWILD, Value.COUNT);
			_cards.Add(newJoker);
		}
	}

	protected void InitWildDeuces()
	{
Debug.Log ("InitWildDeuces");
		InitWildCard(Value._2);
	}

	protected void InitWildAces()
	{
Debug.Log ("InitWildAces");
		InitWildCard(Value.ACE);
	}

	/// <summary>
	/// Moves the card's own value and suit into the Extra fields before turning it into a
	/// JOKERWILD/COUNT card, so its printed identity is kept.
	/// </summary>
	private void InitWildCard(Value wildCardValue)
	{
		foreach(CardData card in _cards)
		{
			if(card.CardValue == wildCardValue)
			{
				card.ExtraValue = wildCardValue;
				card.ExtraSuit = card.CardSuit;
				card.CardSuit = Suit.JOKERWILD;
				card.CardValue = Value.COUNT;
			}
		}
	}

	public List<CardData> GetShuffledCards(int goldcards = 0)
	{
		List<CardData> newRandom = Shuffler.ShuffleList(_cards);
		List<CardData> toReturn = new List<CardData>();
		foreach(CardData card in newRandom)
		{
			toReturn.Add(card.Clone());
		}

		// With zero gold cards nothing is flagged; otherwise RandomWithoutRepeating picks that
		// many indexes over the deck size, and only the clones are marked.
		if(goldcards != 0)
		{
			List<int> newGoldCardsRand = RandomWithoutRepeating.GenerateRandom(goldcards,0,newRandom.Count);
			foreach(int cardIndex in newGoldCardsRand)
			{
				toReturn[cardIndex].IsGoldenCard = true;
			}
		}

		return toReturn;
	}

	public void ShuffleCards(List<CardData> cards)
	{
		cards = Shuffler.ShuffleList(cards);
	}
}
