/// <summary>
/// Blocks level-up display while its GameObject is active in the hierarchy.
/// </summary>
public class WhileActiveLevelUpBlocker : BaseLevelUpBlocker
{
	public override bool CanDisplayLevelUp()
	{
		return !base.gameObject.activeInHierarchy;
	}
}
