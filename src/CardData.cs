using System;

/// <summary>
/// Card suits. The first four are the real suits (DeckData casts 0-3); JOKERWILD marks a joker or a
/// card made wild by the deck rules.
/// </summary>
public enum Suit
{
	CLUBS = 0,
	DIAMONDS = 1,
	HEARTS = 2,
	SPADES = 3,
	JOKERWILD = 4
}

/// <summary>
/// Card ranks by their integer order: _2 = 1 up to ACE = 13. ACELOW (0) is an ace played below the
/// two in A-2-3-4-5; COUNT (14) is the value of a wild card, so wilds sort last.
/// </summary>
public enum Value
{
	ACELOW = 0,
	_2 = 1,
	_3 = 2,
	_4 = 3,
	_5 = 4,
	_6 = 5,
	_7 = 6,
	_8 = 7,
	_9 = 8,
	_10 = 9,
	JACK = 10,
	QUEEN = 11,
	KING = 12,
	ACE = 13,
	COUNT = 14
}

/// <summary>
/// A video poker card. A card made wild keeps its printed value and suit in ExtraValue and
/// ExtraSuit. Cards order by value, then by suit.
/// </summary>
public class CardData : IComparable<CardData>
{
	public Suit CardSuit;
	public Value CardValue;
	public Value ExtraValue;
	public Suit ExtraSuit;
	public bool IsGoldenCard;
	public bool wasHold;

	public CardData(Suit suit, Value value)
	{
		CardSuit = suit;
		CardValue = value;
	}

	public CardData Clone()
	{
		return (CardData)MemberwiseClone();
	}

	/// <summary>
	/// The sprite name of the card's face: its printed value and suit, e.g. "ACE_SPADES", "_10_HEARTS";
	/// a joker is "JOKER".
	/// </summary>
	public string GetCardID()
	{
		if (CardSuit == Suit.JOKERWILD)
		{
			return ExtraValue == Value.ACELOW ? "JOKER" : ExtraValue + "_" + ExtraSuit;
		}
		return CardValue + "_" + CardSuit;
	}

	public int CompareTo(CardData other)
	{
		int byValue = CardValue.CompareTo(other.CardValue);
		return byValue != 0 ? byValue : CardSuit.CompareTo(other.CardSuit);
	}

	public static bool operator <(CardData a, CardData b)
	{
		return a.CardValue < b.CardValue;
	}

	public static bool operator >(CardData a, CardData b)
	{
		return a.CardValue > b.CardValue;
	}
}
