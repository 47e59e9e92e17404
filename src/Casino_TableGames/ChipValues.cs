namespace Casino_TableGames
{
	/// <summary>
	/// Chip denominations, smallest first; the order indexes BottomUI.ButtonBetsRef and
	/// BetChipController's pools, and BetChipsData.ReturnChipValue gives each face value.
	/// </summary>
	public enum ChipValues
	{
		Chip5,
		Chip25,
		Chip100,
		Chip500,
		Chip1000,
		Chip5000,
		Chip10k,
		Chip100k,
		Chip500k,
		Chip1m
	}
}
