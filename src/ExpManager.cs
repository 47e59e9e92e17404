using UnityEngine;

/// <summary>
/// The player's experience and level, kept by PersistentDataManager. XP counts toward the next
/// level: reaching level L + 1 takes EXP_PER_LEVEL * L points, and the points left over carry on.
/// Each level gained sends a LevelUpEvent.
/// </summary>
public static class ExpManager
{
	/// <summary>
	/// XP awards by event; the value is the number of points. The jackpots follow on from 6, one
	/// more point for each higher jackpot.
	/// </summary>
	public enum EXP_AMOUNT : uint
	{
		SL_BONUS_START = 3,
		SL_BONUS_END = 5,
		SL_JACKPOT_1 = 6,
		SL_JACKPOT_2 = 7,
		SL_JACKPOT_3 = 8,
	}

	public const uint EXP_PER_LEVEL = 10;

	public static uint Level
	{
		get { return (uint)PersistentDataManager.GetLevel(); }
	}

	public static uint ExpForNextLevel
	{
		get { return EXP_PER_LEVEL * Level; }
	}

	/// <summary>
	/// Counts the level from the stores held now; a level-up then waits for CheckForLevelUp.
	/// </summary>
	public static void Init()
	{
		Debug.LogFormat("ExpManager.Init() - level {0}, xp {1} of {2}", Level, PersistentDataManager.GetEXP(), ExpForNextLevel);
	}

	public static void AddExp(EXP_AMOUNT amount, Vector3 position)
	{
		AddExp((uint)amount, position);
	}

	/// <summary>
	/// Adds the amount with any XP boost of the active charms, and flies the XP icons from the
	/// position.
	/// </summary>
	public static void AddExp(uint amount, Vector3 position = default(Vector3))
	{
		int bonus = BoostManager.GetBonusValue((int)amount, Boost.EffectType.EXP);
		if (bonus > 0)
		{
			CharmManager.CharmEffectProcExp(bonus);
		}
		uint total = amount + (uint)Mathf.Max(bonus, 0);
		PersistentDataManager.AddEXP(total);
		if (PersistentObjects.Instance != null)
		{
			PersistentObjects.Instance.SpawnExpPrefabs(position, (int)total);
		}
	}

	/// <summary>
	/// Raises the level while the XP reaches the next level. Waits until the XP and level have come
	/// from the server, so a level-up is never counted from half-loaded values.
	/// </summary>
	public static void CheckForLevelUp()
	{
		if (!PersistentDataManager.BalanceStoresUpdatedFromServer())
		{
			return;
		}
		long exp = PersistentDataManager.GetEXP();
		while (exp >= ExpForNextLevel)
		{
			exp -= ExpForNextLevel;
			PersistentDataManager.SetEXP(exp);
			PersistentDataManager.AddLevels(1);
			Debug.LogFormat("ExpManager: level up to {0}", Level);
			MessageSystem.GameEventBus.DispatchAsyncEvent(new MessageSystem.LevelUpEvent(Level));
		}
	}
}
