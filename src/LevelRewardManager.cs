using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every level-up reward table as static state, filled by DeserializeConfig when the config
/// arrives after Start. Until then the lookups see empty tables.
/// </summary>
public class LevelRewardManager : MonoBehaviour {

	private const string ConfigKey = "sc-leveluprewards";
	/// <summary>
	/// Keyed by game name, or by "name.variant" when the variant is above 0. The value is the level
	/// that unlocks it.
	/// </summary>
	private static Dictionary<string, int> GameUnlocks = new Dictionary<string, int>();
	// This maps the name of the charm (ie. "rocket" or "fun_house") to the player's level
	//  at which it is awarded.
	private static Dictionary<string, int> CharmUnlocks = new Dictionary<string, int>();
	// Maps the name of the charm to the player's level when it becomes available to be purchased
	private static Dictionary<string, int> CharmPurchaseUnlocks = new Dictionary<string, int>();

	// Maps the player's level to the chip reward they get for reaching that level
	private static RangeDictionary<int> ChipRewards = new RangeDictionary<int>();
	// Maps the player's level to the chip reward for returning each day
	private static RangeDictionary<int> DailyBonus = new RangeDictionary<int>();
	// Maps the player's level to the amount they receive for playing with a certain # of friends
	private static RangeDictionary<int> FriendBonus = new RangeDictionary<int>();

	// Rewards the player according to how many days in a row they have returned
	private static RangeDictionary<List<int>> RevisedDailyReturnBonus = new RangeDictionary<List<int>>();

	/// <summary>
	/// Set only after every section of the config has parsed without throwing.
	/// </summary>
	public static bool LevelRewardConfigParsed = false;

	/// <summary>
	/// Variant 0 or below looks up the bare name, while variant 2 of "x" looks up "x.2". A game
	/// with no entry returns 0, so it counts as unlocked at every level.
	/// </summary>
	public static int GetUnlockLevelForGame(string game, int variant) {
		if (variant > 0) {
			game = string.Format("{0}.{1}", game, variant.ToString());
		}

		if (game == null || !GameUnlocks.ContainsKey(game)) {
			return 0;
		}

		return GameUnlocks[game];
	}

	public static bool GetGameShouldBeUnlocked(string game, int variant) {
		// Uses <=, so a game unlocks at exactly its listed level.
		return GetUnlockLevelForGame(game, variant) <= (int)ExpManager.Level;
	}

	public static int GetUnlockLevelForCharm(string charm) {
		// Negative number means there is no level unlock for that charm
		if (!CharmUnlocks.ContainsKey(charm)) {
			return -1;
		}
		return CharmUnlocks[charm];
	}

	public static int GetPurchaseLevelForCharm(string charm) {
		if (!CharmPurchaseUnlocks.ContainsKey(charm)) {
			return -1;
		}
		return CharmPurchaseUnlocks[charm];
	}
	
	/// <summary>
	/// The -1 sentinel fails the &gt;= 0 test, so a charm absent from the table is never reported
	/// as unlocked.
	/// </summary>
	public static bool GetCharmShouldBeUnlocked(string charm) {
		int unlockLevel = GetUnlockLevelForCharm(charm);
		return (unlockLevel >= 0) && (unlockLevel <= (int)ExpManager.Level);
	}

    // Returns the day "streak" return bonus for the player's level and return day
    public static int GetDailyRewardForLevelAndDay(int returnDay)
    {

        // With a list of [100, 200, 300], day 2 gives 200 and day 5 gives 300, because the last
        // entry repeats past the list. Day 0 gives 0, and an empty list always gives 0.
        List<int> returnDayArray = RevisedDailyReturnBonus[(int)ExpManager.Level];

        if (returnDayArray.Count >= returnDay)
        {

        return returnDay > 0 ? returnDayArray[returnDay - 1] : 0;

        }
        else if ((returnDayArray.Count > 0) && (returnDay > 1))
        {

            return returnDayArray[returnDayArray.Count -1];

        }

        return 0;
    }
	public static int GetDailyRewardForLevel() {
		return GetDailyRewardForLevel((int)ExpManager.Level);
	}
	
	public static int GetDailyRewardForLevel(int level) {
		return DailyBonus[level];
	}
	
	public static int GetFriendRewardForLevel() {
		return GetFriendRewardForLevel((int)ExpManager.Level);
	}
	
	/// <summary>
	/// Logs the whole FriendBonus table on every call.
	/// </summary>
	public static int GetFriendRewardForLevel(int level) {
		//
		//	DEBUG
		//
		string bonusString = string.Empty;
		foreach(KeyValuePair<int, int> kvp in LevelRewardManager.FriendBonus)
			bonusString += "{ " + kvp.Key.ToString() + ":" + kvp.Value.ToString() + " },";
		
		Debug.LogFormat("LevelRewardManager.GetFriendRewardForLevel\nlevel: {0}, FriendBonuses:\n{1}", level, bonusString);
		//
		//	END DEBUG
		//
		
		return FriendBonus[level];
	}
	
	public static List<string> GetGameUnlocksForLevel() {
		return GetGameUnlocksForLevel((int)ExpManager.Level);
	}
	
	public static List<string> GetGameUnlocksForLevel(int level) {
		List<string> unlocks = new List<string>();
		foreach (KeyValuePair<string, int> pair in GameUnlocks) {
			if (pair.Value == level) {
				unlocks.Add(pair.Key);
			}
		}
		return unlocks;
	}
	
	public static List<string> GetCharmUnlocksForLevel(int level, Dictionary<string, int> charmUnlockDict) {
		List<string> unlocks = new List<string>();
		foreach (KeyValuePair<string, int> pair in charmUnlockDict) {
			if (pair.Value == level) {
				unlocks.Add(pair.Key);
			}
		}
		return unlocks;
	}
	
	public static LevelReward GetRewardsForLevel() {
		return GetRewardsForLevel((int)ExpManager.Level);
	}
	
	public static LevelReward GetRewardsForLevel(int level) {
		LevelReward reward = new LevelReward();
		reward.ChipReward = ChipRewards[level];
		// FriendBonus is filled only when the level is the start of a FriendBonus range. Otherwise
		// it keeps its default.
		if (FriendBonus.IsStartOfRange(level)) {
			reward.FriendBonus = GetFriendRewardForLevel(level);
		}
		reward.Games = GetGameUnlocksForLevel(level).ToArray();
		// Charms are the charms awarded at this level. UnlockedCharms are the charms that become
		// purchasable here.
		reward.Charms = GetCharmUnlocksForLevel(level, CharmUnlocks).ToArray();
		reward.UnlockedCharms = GetCharmUnlocksForLevel(level, CharmPurchaseUnlocks).ToArray();
		return reward;
	}

	/// <summary>
	/// A null config leaves the previous tables in place. Otherwise every table is replaced before
	/// parsing, so getters called mid-parse see partly filled tables. Dictionary.Add throws on a
	/// duplicate name, so a game or charm listed under two levels aborts the rest of the parse. In
	/// that case LevelRewardConfigParsed stays false.
	/// </summary>
	private void DeserializeConfig(string config) {
		if (config == null) {
			return;
		}
		GameUnlocks = new Dictionary<string, int>();
		CharmUnlocks = new Dictionary<string, int>();
		CharmPurchaseUnlocks = new Dictionary<string, int>();
		ChipRewards = new RangeDictionary<int>();
		DailyBonus = new RangeDictionary<int>();
		FriendBonus = new RangeDictionary<int>();
		RevisedDailyReturnBonus = new RangeDictionary<List<int>>(); 
		// MiniJSON yields integers as long and decimals as double. Convert.ToInt32 accepts both
		// and rounds doubles.
		Dictionary<string, object> configJson = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;
		if (configJson.ContainsKey("ChipRewards")) {
			Dictionary<string, object> chips = configJson["ChipRewards"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> pair in chips) {
				int level = Convert.ToInt32(pair.Key);
				int reward = Convert.ToInt32(pair.Value);
				LevelRewardManager.ChipRewards.Add(level, reward);
			}
		}
		if (configJson.ContainsKey("StartingChips")) {
			// The "as long?" cast gives null for a decimal number, so the value is then ignored
			// and the current value is kept.
			long? startChips = configJson["StartingChips"] as long?;
			if (startChips != null) {
				// The int cast truncates values beyond the int range.
				PersistentDataManager.InitialChipValue = (int)(long)startChips;
			}
		}
		
		if (configJson.ContainsKey("FacebookJoinBonus")) {
			long? bonusChips = configJson ["FacebookJoinBonus"] as long?;
			if (bonusChips != null) {
				PersistentDataManager.FacebookBonus = (int)(long)bonusChips;
			}
		}

		if (configJson.ContainsKey("GameRewards")) {
			// Configuration is a list of lists/strings. Each entry
			// is of the form: unlockLevel:[gameName1, gameName2, etc]
			Dictionary<string, object> data = configJson["GameRewards"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> pair in data) {
				int unlockLevel = Convert.ToInt32(pair.Key);
				// A level's value may be a list of names or a single name string.
				List<object> level = pair.Value as List<object>;
				if (level != null) {
					foreach (object game in level) {
						LevelRewardManager.GameUnlocks.Add(game as string, unlockLevel);
					}
				} else {
					string game = pair.Value as string;
					LevelRewardManager.GameUnlocks.Add(game, unlockLevel);
				}
			}
		}

		if (configJson.ContainsKey ("CharmRewards")) {
			// Configuration is a list of lists/strings. Each entry
			// is of the form: unlockLevel:[charmName1, charmName2, etc]
			Dictionary<string, object> data = configJson ["CharmRewards"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> pair in data) {
				int unlockLevel = Convert.ToInt32 (pair.Key);
				List<object> level = pair.Value as List<object>;
				if (level != null) {
					foreach (object charm in level) {
						LevelRewardManager.CharmUnlocks.Add (charm as string, unlockLevel);
					}
				} else {
					string charm = pair.Value as string;
					LevelRewardManager.CharmUnlocks.Add (charm, unlockLevel);
				}
			}	
		}

		if (configJson.ContainsKey ("CharmPurchaseRewards")) {
			// Configuration is a list of lists/strings. Each entry
			// is of the form: unlockLevel:[charmName1, charmName2, etc]
			Dictionary<string, object> data = configJson["CharmPurchaseRewards"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> pair in data) {
				int unlockLevel = Convert.ToInt32 (pair.Key);
				List<object> level = pair.Value as List<object>;
				if (level != null) {
					foreach (object charm in level) {
						LevelRewardManager.CharmPurchaseUnlocks.Add (charm as string, unlockLevel);
					}
				} else {
					string charm = pair.Value as string;
					LevelRewardManager.CharmPurchaseUnlocks.Add (charm, unlockLevel);
				}
			}	
		}
		
		if (configJson.ContainsKey("DailyReturnBonus")) {
			Dictionary<string, object> daily = configJson["DailyReturnBonus"] as Dictionary<string, object>;

			foreach (KeyValuePair<string,object> pair in daily) {
				int level = Convert.ToInt32(pair.Key);
				int award = Convert.ToInt32(pair.Value);
				LevelRewardManager.DailyBonus.Add(level, award);
			}
		}

        // Streak bonus awards, i.e. a "streak" bonus for the first days in a row that
        // the player returns
        if (configJson.ContainsKey("DailyReturnBonusRevised"))
        {

            Dictionary<string, object> revisedDaily = configJson["DailyReturnBonusRevised"] as Dictionary<string, object>;

            if (revisedDaily != null)
            { 
                // Iterate through the dictionary
                foreach (KeyValuePair<string, object> pair in revisedDaily)
                {

                    // Check to see if json object in config data is a list
                    // if it is then we can deserialize the list into an an array
                    if (pair.Value is List<object>)
                    {

                        // Get the list of values for that key
                        List<object> dayArray = pair.Value as List<object>;

                        //Create the data structure to store the parsed out array
                        List<int> dayArrayValues = new List<int>();

                        // Now deserialize all the ints in the list
                        foreach (object dayValue in dayArray)
                        {

                            // The json parser unfortunately treats all integers as longs, so they must be cast
                            // into longs first for the dictionary
                            if (dayValue is long)
                            {
                                long day = ((long)dayValue);
                                dayArrayValues.Add((int)day);

                            }
                        }

                        // Add that key and array to add the DailyReturnBonusRevised dictionary
                        LevelRewardManager.RevisedDailyReturnBonus.Add(Convert.ToInt32(pair.Key), dayArrayValues);

                    }

                }
            }
        }



		if (configJson.ContainsKey("FriendBonus")) {
			Dictionary<string, object> friend = configJson["FriendBonus"] as Dictionary<string, object>;
			foreach (KeyValuePair<string,object> pair in friend) {
				int level = Convert.ToInt32(pair.Key);
				int award = Convert.ToInt32(pair.Value);
				LevelRewardManager.FriendBonus.Add(level, award);
			}
		}

		LevelRewardConfigParsed = true;
	}

	// Use this for initialization
	void Start () {
		// The config arrives through a callback, so the tables fill in some time after Start.
		SecureConfigHelper.getConfig(ConfigKey, DeserializeConfig);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
