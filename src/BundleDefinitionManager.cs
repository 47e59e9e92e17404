/*
 * Loads and holds download definitions for the lobby and for each level's asset bundles. Init asks
 * SecureConfigHelper for the "sc-bundles" config. DeserializeBundleConfig parses it with MiniJSON,
 * fills lobbyDef and slotDefinitions, sets ready and runs the stored callback once.
 * BundleDownloadHelper only keeps its GameObject alive across scene loads.
 */
using System.Collections.Generic; 
using UnityEngine;

public class BundleDownloadHelper : MonoBehaviour 
{
	void Start () 
    {
        DontDestroyOnLoad(gameObject);
	}
}

public class BundleDefinition
{
    public BundleDefinition()
    {

    }

    public BundleDefinition(string url, int version)
    {
        URL = url; 
        Version = version;
    }

    public string URL { get; set; }
    public int Version { get; set; }
}

/* usage: BundleDefinitionManager.getSlotDefinition
 * note: be sure to check the ready boolean before use since bundle URLS are parsed time to time
 */
public static class BundleDefinitionManager
{
    private static bool _ready = false;
    private static bool _initializing = false;
    private const string bundleKey = "sc-bundles";
    /// <summary>
    /// Keyed by level name. Entries are reused across loads, so objects handed out earlier are
    /// updated in place.
    /// </summary>
    private static Dictionary<string, LevelDefinition> slotDefinitions = new Dictionary<string, LevelDefinition>();
    private static BundleDefinition lobbyDef = new BundleDefinition();
	/// <summary>
	/// Holds a single pending callback, which is cleared after it runs.
	/// </summary>
	private static System.Action OnReady;

    public static bool ready 
    { 
        get 
        {
            return _ready; 
        } 
        private set
        {
            _ready = value;
        }
    }

    public static bool initializing
    {
        get
        {
            return _initializing;
        }
        private set
        {
            _initializing = value;
        }
    }
	
    public static LevelDefinition getSlotDefinition(string name) 
    {
        if(slotDefinitions.ContainsKey(name))
        {
            return slotDefinitions[name];
        }
        return null;
    }
	
	public static BundleDefinition LobbyDefinition
	{
		get 
		{
			return lobbyDef;
		}
	}
	
	/// <summary>
	/// If the config is already loaded, the callback runs at once. While a load is underway, the
	/// call returns without storing the given callback.
	/// </summary>
	public static void Init(System.Action readyCallback = null)
	{
		if (ready) 
		{
			if (readyCallback != null)
			{
				readyCallback();
			}
			return;
		}
		// return if already initializing
        if (initializing) 
        {
            return;
        }
		// register callback
		if(readyCallback != null) 
		{
			OnReady = readyCallback;
		}

        initializing = true;
		SecureConfigHelper.getConfig(bundleKey, DeserializeBundleConfig);
	}

	/// <summary>
	/// A null config ends the load with ready still false but still runs the callback, so callbacks
	/// must check ready.
	/// </summary>
	static void DeserializeBundleConfig(string JSON)
	{
		if (JSON == null)
		{
			initializing = false;
			ready = false;

			if(OnReady != null)
			{
				OnReady();
				OnReady = null;
			}
			return;
		}		

		Dictionary<string, object> masterDict = MiniJSON.Json.Deserialize(JSON) as Dictionary<string, object>;
		foreach(var iter in masterDict) 
		{
			//deserialize scene urls
			var levelDict = iter.Value as Dictionary<string, object>;
			// The "lobby" entry fills lobbyDef instead of a level definition.
			if(iter.Key == "lobby") 
			{
				lobbyDef.URL = PersistentObjects.RedirectDevUrl(levelDict["gp_lobbyurl"] as string); 
				lobbyDef.Version = System.Convert.ToInt32(levelDict["gp_lobbyversion"] as string);
				continue; // move on to next iteration of loop
			}
			
            LevelDefinition lvlDef;
            // A known level is marked dirty and overwritten. Category is set only when present, so
            // an earlier value survives a config that omits it.
            if (slotDefinitions.ContainsKey(iter.Key)) 
            {
                lvlDef = slotDefinitions[iter.Key];
                lvlDef.MarkDirty();
            } 
            else
            {
                lvlDef = new LevelDefinition();
                lvlDef.name = iter.Key;
                slotDefinitions.Add(iter.Key, lvlDef);
            }
					
			if(levelDict.ContainsKey("displayname")) 
			{
				lvlDef.displayName = levelDict["displayname"] as string;
			} 
			else 
			{
				lvlDef.displayName = lvlDef.name + " MISSING DISPLAY NAME";
			}

            if (levelDict.ContainsKey("category"))
            {
                lvlDef.category = levelDict["category"] as string;
            }
			
			string url = PersistentObjects.RedirectDevUrl(levelDict["gp_sceneurl"] as string);
            // Versions arrive as strings; Convert.ToInt32 turns "12" into 12 and a null string
            // into 0.
            int version = System.Convert.ToInt32(levelDict["gp_sceneversion"] as string);
            lvlDef.sceneBundleDef = new BundleDefinition(url, version);

			List<object> bundleList = levelDict["bundles"] as List<object>;
            // Replaced on every load, so bundles dropped from the config disappear.
            lvlDef.bundleDefs = new List<BundleDefinition>();
            foreach(Dictionary<string, object> bundles in bundleList)
			{
				Dictionary<string, object> bundleDict = bundles;
                BundleDefinition bundleDef = new BundleDefinition();
                bundleDef.URL = PersistentObjects.RedirectDevUrl(bundleDict["gp_url"] as string);
                bundleDef.Version = System.Convert.ToInt32(bundleDict["gp_version"] as string);
                lvlDef.bundleDefs.Add(bundleDef);
			}
			
		}
		
		// Set only after every entry is parsed, so getSlotDefinition callers that check ready see
		// complete data.
		ready = true;
        initializing = false;

		if (OnReady != null) 
		{
			OnReady();
			OnReady = null;
		}
	}
}
