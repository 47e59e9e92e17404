namespace Casino_BlackJack
{
	/// <summary>
	/// The table's view of the player: GameplayController keeps it in step with the backend
	/// balance and the bet on the felt.
	/// </summary>
	[System.Serializable]
	public class BlackJackPlayerData
	{
		public int ChipBalance;
		public int CurrentBet;
	}
}
