/// <summary>
/// The kind of big spin being played. Stored as an int in the big spin animator's BigSpinType
/// parameter, so the default 0 and any undefined value read as INVALID_TYPE.
/// </summary>
public enum BigSpinTypes
{
	INVALID_TYPE,
	DAILY_SPIN,
	BOUGHT_SPIN,
	FTUE_SPIN,
}
