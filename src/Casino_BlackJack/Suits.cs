namespace Casino_BlackJack
{
	/// <summary>
	/// Card suits; NOSUIT is left out of a deck, and CardData.GetIntRepresentation counts the suits
	/// from 1.
	/// </summary>
	public enum Suits
	{
		NOSUIT = 0,
		CLUBS,
		DIAMONDS,
		HEARTS,
		SPADES
	}

	/// <summary>
	/// Card symbols in face order with the ace last: a number symbol's value is its index plus 1
	/// (CardData), and DeckData builds 1..13.
	/// </summary>
	public enum Symbols
	{
		NOSYMBOL = 0,
		Symbol_2,
		Symbol_3,
		Symbol_4,
		Symbol_5,
		Symbol_6,
		Symbol_7,
		Symbol_8,
		Symbol_9,
		Symbol_10,
		Symbol_J,
		Symbol_Q,
		Symbol_K,
		Symbol_A
	}
}
