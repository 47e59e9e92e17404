/// <summary>
/// A table of values by bet step (0 to RulesData.MAXBET): the wager of each step for BaseWagers,
/// or the payout odds of each step for a pay table row (PayoutData).
/// </summary>
public class BetData : GenericBetData
{
	public int currentBetMultiplier;

	public BetData()
	{
	}

	public override void SetBetValues(int[] newBetValues)
	{
		BetValues = newBetValues;
	}

	public override void SetBetName(string name)
	{
		this.name = name;
	}

	public override int GetBetValue(int currentBetMultiplier)
	{
		return BetValues[currentBetMultiplier];
	}
}
