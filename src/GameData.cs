/*
 * Singleton that loads game definitions from the sc-gameDataConfig config on Awake and serves them
 * by name. The JSON holds SlotGames and TableGames objects, and each entry becomes a
 * SlotDataObject or TableGameDataObject keyed by its name. Lookups by scene name tell whether a
 * scene is a slot or table game. Until the config arrives the table is empty, so GameDataLoaded
 * returns false, GetGameData returns null and both scene checks return false.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MiniJSON;

public class GameData : GenericSingletonMonoBehaviour<GameData> {
    private Dictionary<string, GameDataObject> m_dGameDataObjects;

    /// <summary>
    /// Created on first access, so callers never see a null dictionary.
    /// </summary>
    private Dictionary<string, GameDataObject> GameDataObjects {
        get {
            if (m_dGameDataObjects == null) {
                m_dGameDataObjects = new Dictionary<string, GameDataObject>();
            }

            return m_dGameDataObjects;
        }
    }

    public static bool GameDataLoaded()
    {
        return (GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects.Count > 0);
    }

    public static GameDataObject GetGameData(string gameName)
        {
        if( GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects.ContainsKey(gameName) ){
            return GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects[gameName];
        }

        return null;
    }

    protected override void Awake()
    {
        base.Awake ();
        SecureConfigHelper.getConfig ("sc-gameDataConfig", OnGameDataConfigReceived);
    }

    /// <summary>
    /// A null config leaves any earlier data in place. Otherwise the table is cleared and rebuilt
    /// from the parsed JSON.
    /// </summary>
    private void OnGameDataConfigReceived (string config)
    {
        if (config == null) {
            return;
        }

        GameDataObjects.Clear();

        Dictionary<string, object> dict = Json.Deserialize (config) as Dictionary<string, object>;
        if (dict.ContainsKey ("SlotGames")) {
            AddSlotGames (dict["SlotGames"] as Dictionary<string, object>);
        }

        if (dict.ContainsKey ("TableGames")) {
            AddTableGames (dict["TableGames"] as Dictionary<string, object>);
        }
    }

    private void AddSlotGames (Dictionary<string, object> slotData)
    {
		if(slotData != null){
        	foreach (KeyValuePair<string, object> pair in slotData) {
            	// Dictionary.Add throws on a duplicate key, so a name that appears in both
            	// SlotGames and TableGames aborts the rest of the load.
            	GameDataObjects.Add(pair.Key, new SlotDataObject(pair.Value as Dictionary<string, object>));
        	}
		}
    }

    private void AddTableGames (Dictionary<string, object> gameData)
    {
		if(gameData != null){
        	foreach (KeyValuePair<string, object> pair in gameData) {
            	GameDataObjects.Add(pair.Key, new TableGameDataObject(pair.Value as Dictionary<string, object>));
        	}
		}
    }

    /// <summary>
    /// Returns the type of the first entry whose sceneName matches, in dictionary order. An unknown
    /// scene gives false, and IsSlotGameScene below works the same way.
    /// </summary>
    public static bool IsTableGameScene (string sceneName)
    {
		if(GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects != null)
        	foreach (KeyValuePair<string, GameDataObject> pair in GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects) {
            	if (pair.Value.sceneName == sceneName) {
                	return (pair.Value is TableGameDataObject);
            	}
        	}

        return false;
    }

    public static bool IsSlotGameScene (string sceneName)
    {
		if(GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects != null)
        	foreach (KeyValuePair<string, GameDataObject> pair in GenericSingletonMonoBehaviour<GameData>.Instance.GameDataObjects) {
            	if (pair.Value.sceneName == sceneName) {
                	return (pair.Value is SlotDataObject);
            	}
        	}

        return false;
    }
}

public class SlotDataObject : GameDataObject {
    public int MinBet = -1;
    public int MaxBet = -1;

    /// <summary>
    /// The bets stay -1 when a key is missing or not convertible. MinBet is assigned first, so a
    /// bad maxBet still keeps a parsed MinBet.
    /// </summary>
    public SlotDataObject (Dictionary<string,object> data) : base (data)
    {
        try {
            MinBet = Convert.ToInt32 (data["minBet"]);
            MaxBet = Convert.ToInt32 (data["maxBet"]);
        } catch (Exception ex) {
            Debug.LogError (ex.Message);
        }
    }
}

public class TableGameDataObject : GameDataObject {
    public TableGameDataObject (Dictionary<string, object> data) : base (data) {}
}

/// <summary>
/// Built from one JSON object. A null data dictionary leaves the strings null, variant 0 and
/// descriptions empty.
/// </summary>
public class GameDataObject {
    public int variant;
    public string sceneName;
    public string displayName;
    public string icon;
    protected List<string> descriptions;

    public GameDataObject (Dictionary<string,object> data)
    {
        descriptions = new List<string> ();

        sceneName = GetString (data, "sceneName");
        displayName = GetString (data, "displayName");
        icon = GetString (data, "icon");

        variant = GetInt (data, "variant");

        if (data != null && data.ContainsKey ("descriptions")) {
            List<object> dataDescriptions = data["descriptions"] as List<object>;
			if (dataDescriptions != null) {
                foreach (object description in dataDescriptions) {
                    if (description is string) {
                        Descriptions.Add (description as string);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the list on first use. The constructor fills it through this property with only the
    /// string items.
    /// </summary>
    public List<string> Descriptions {
        get {
            if (descriptions == null) {
                descriptions = new List<string> ();
            }
            return descriptions;
        }
    }

    /// <summary>
    /// Reads the value as a string and parses it, returning 0 for a missing key, a non-string value
    /// or unparsable text. For example, "3" gives 3, but a JSON number 3, which MiniJSON yields as
    /// a long, gives 0.
    /// </summary>
    protected int GetInt (Dictionary<string,object> data, string key)
    {
        string dataString = GetString (data, key);
        int value = -1;
        if (int.TryParse (dataString, out value)) {
            return value;
        }

        return 0;
    }

    /// <summary>
    /// Returns null for a missing key or a value that is not a string.
    /// </summary>
    protected string GetString (Dictionary<string,object> data, string key)
    {
        if (data != null && data.ContainsKey (key)) {
            return data[key] as string;
        }

        return null;
    }
}
