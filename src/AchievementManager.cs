using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the achievements granted in this session; each is logged the first time.
/// </summary>
public static class AchievementManager
{
	public enum ACHIEVEMENT
	{
		ACH_FIRST,
		ACH_MAXBET,
		ACH_JACKPOT,
	}

	private static readonly HashSet<ACHIEVEMENT> s_granted = new HashSet<ACHIEVEMENT>();

	public static void GrantAchievement(ACHIEVEMENT achievement)
	{
		if (s_granted.Add(achievement))
		{
			Debug.LogFormat("Achievement granted: {0}", achievement);
		}
	}
}
