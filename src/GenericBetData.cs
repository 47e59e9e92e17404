/// <summary>
/// Abstract bet description: a name plus values, whose setting and lookup subclasses define.
/// </summary>
public abstract class GenericBetData
{
	public string name;

	public int[] BetValues;

	public abstract void SetBetValues(int[] newBetValues);
	public abstract void SetBetName(string name);

	public abstract int GetBetValue(int currentBetMultiplier);

	protected GenericBetData() { }
}
