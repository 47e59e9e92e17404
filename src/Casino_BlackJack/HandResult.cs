namespace Casino_BlackJack
{
	/// <summary>
	/// How a hand ended. After None the order follows the state sprites that AnimationController
	/// picks with (int)result - 1.
	/// </summary>
	public enum HandResult
	{
		None = 0,
		Push,
		Win,
		Lose,
		Bust,
		Insured,
		Blackjack
	}
}
