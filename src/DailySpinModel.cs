/*
 * Singleton holding daily-spin state: the daily and purchased spins remaining, the active wheel
 * config key and the WheelModel built from it. The first Instance access fetches the remote config
 * and starts a 250 ms poll. Once the save blob has synced, that poll grants a daily spin if no
 * last-spin time is stored or a full day has passed. A fetched config is parsed with MiniJSON and
 * turned into wedges; a null one schedules a retry after 5 s. GenerateSpinResult draws a weighted
 * random wedge, and SpinComplete spends a spin according to the active key. The timer callbacks
 * run on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Timers;

public class DailySpinModel
{
	public const string CONFIG_KEY_DEFAULT = "default";
	public const string CONFIG_KEY_FTUE = "firstTimeUser";
	public const string CONFIG_KEY_PURCHASED = "buyWheel";
	/// <summary>
	/// Created lazily by Instance.
	/// </summary>
	private static DailySpinModel _instance = null;
	
	private Timer m_configRefetchTimer;
	private Timer m_initRefetchTimer;
	
	private string m_sConfigKey = CONFIG_KEY_DEFAULT;
	
	/// <summary>
	/// Set whenever a config is applied; only the public setter clears it.
	/// </summary>
	private bool m_bConfigSwitched = false;
	private bool m_bInitComplete = false;
	
	private Dictionary<string, object> m_wheelConfigs;
	private Dictionary<string, object> m_curWheelConfig;
	
	private int m_iNumBoughtSpinsAvailable;
	private int m_iNumDailySpinsAvailable;
	
	private bool m_bConfigComplete = false;
	
	private WheelModel m_wheelModel;

    /// <summary>
    /// Starts the config fetch; Instance then calls Init to begin polling the save data.
    /// </summary>
    private DailySpinModel()
	{
		InitConfigData(null, null);
    }
	
	public static bool ConfigSwitched
	{
		get
		{
			return Instance.m_bConfigSwitched;
		}
		
		set
		{
			Instance.m_bConfigSwitched = value;
		}
	}
	
	public static string ConfigKey
	{
		get
		{
			return Instance.m_sConfigKey;
		}
		
		set
		{
			// A new key rebuilds the wheel at once if a config is loaded; otherwise the key is
			// used when the config arrives.
			if (value != Instance.m_sConfigKey)
			{
				Instance.m_sConfigKey = value;
				
				if (Instance.m_bConfigComplete)
				{
					Instance.InitModelFromConfig(Instance.m_sConfigKey);
				}
			}
		}
	}
	
	public static bool InitComplete
	{
		get
		{
			return Instance.m_bInitComplete;
		}
	}
	
	public static int NumDailySpinsAvailable
	{
		get
		{
			return Instance.m_iNumDailySpinsAvailable;
		}
	}
	
	public static int NumBoughtSpinsAvailable
	{
		get
		{
			return Instance.m_iNumBoughtSpinsAvailable;
		}
	}
	
	/// <summary>
	/// Default spins decrement the daily count and stamp the time. Purchased spins only decrement
	/// the bought count. First-time-user and any other key zero the daily count and stamp the time.
	/// </summary>
	public static void SpinComplete()
	{
		switch(ConfigKey)
		{
			case CONFIG_KEY_DEFAULT:
				Instance.m_iNumDailySpinsAvailable--;
				
				// The "s" format is the sortable form that Init later parses.
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s"));
				
			break;
			
			case CONFIG_KEY_PURCHASED:
				Instance.m_iNumBoughtSpinsAvailable--;
			break;
			
			default:
			case CONFIG_KEY_FTUE:
				Instance.m_iNumDailySpinsAvailable = 0;
				
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s"));
			break;
		}
	}
	
	public static void GrantDailySpin()
	{
		// Sets the count to 1, so daily grants never stack.
		Instance.m_iNumDailySpinsAvailable = 1;
	}
	
	public static void GrantPurchasedSpin()
	{
		Instance.m_iNumBoughtSpinsAvailable++;
	}
	
	public static bool ConfigComplete
	{
		get
		{
			return Instance.m_bConfigComplete;
		}
	}
	
	public static WheelModel WheelData
	{
		get
		{
			return Instance.m_wheelModel;
		}
		
		set
		{
			Instance.m_wheelModel = value;
		}
	}
	
	public static DailySpinModel Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DailySpinModel();
				_instance.Init(null, null);
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Draws rand from 0 up to the total weight and walks the cumulative weights. For example, with
	/// weights 5, 3 and 2, rand 6 passes threshold 5 and stops at 8, picking the second wedge. With
	/// no match, the result keeps WinIndex -1 and its default amounts.
	/// </summary>
	public static DailySpinResult GenerateSpinResult()
	{
		int rand = UnityEngine.Random.Range(0, Instance.m_wheelModel.GetTotalWeight());
		
		int iNextWeightThreshold = 0;
		WedgeModel curWedge = null;
		DailySpinResult result = new DailySpinResult();
		
		foreach(WedgeModel wedge in Instance.m_wheelModel.Wedges)
		{
			iNextWeightThreshold += (int)wedge.Weight;
			if (rand < iNextWeightThreshold)
			{
				curWedge = wedge;
				result.RespinCount = (int)curWedge.RespinAward;
				result.WinAmount = curWedge.ChipAward;
				result.WinIndex = curWedge.index;
				
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Matches ElapsedEventHandler, so the timer can call it again. The first call creates a
	/// repeating 250 ms timer, and each call checks whether the blob has synced and no login is
	/// running.
	/// </summary>
	public void Init(object sender, System.Timers.ElapsedEventArgs e)
	{
		if (m_initRefetchTimer == null)
		{
			m_initRefetchTimer = new Timer(250);
			m_initRefetchTimer.AutoReset = true;
            m_initRefetchTimer.Elapsed += new ElapsedEventHandler(Init);
            m_initRefetchTimer.Start();
		}
		
		if (PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID) && !PersistentDataManager.LoginInProgress)
        {
        	string sResult = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, null);
		
			if (sResult == null)
			{
				GrantDailySpin();

			}
			else
			{
				DateTime dtLastSpin = DateTime.Parse(sResult);
				
				// Flooring TotalDays means 24 hours or more must have passed since the last stamp.
				if (Math.Floor((DateTime.UtcNow - dtLastSpin).TotalDays) > 0)
				{
					GrantDailySpin();
				}
			}
			
			// clean up timers
			m_initRefetchTimer.Stop();
			m_initRefetchTimer.Elapsed -= new ElapsedEventHandler(Init);
			m_initRefetchTimer.Dispose();
			m_initRefetchTimer = null;
			
			// Set only by the call that found the synced data; that call also ends the polling.
			m_bInitComplete = true;
        }
	}
	
	/// <summary>
	/// Unsubscribes and disposes any timers still alive.
	/// </summary>
	~DailySpinModel()
	{
		if (m_configRefetchTimer != null)
		{
	        m_configRefetchTimer.Stop();
	        m_configRefetchTimer.Elapsed -= new ElapsedEventHandler(InitConfigData);
	        m_configRefetchTimer.Dispose();
			m_configRefetchTimer = null;
		}
		
		if (m_initRefetchTimer != null)
		{
			m_initRefetchTimer.Stop();
			m_initRefetchTimer.Elapsed -= new ElapsedEventHandler(Init);
			m_initRefetchTimer.Dispose();
			m_initRefetchTimer = null;
		}
	}
	
	/// <summary>
	/// Also the retry timer's callback; it stops and disposes the previous timer before fetching
	/// again.
	/// </summary>
	private void InitConfigData(object sender, ElapsedEventArgs e)
    {
		if (m_configRefetchTimer != null)
		{
	        m_configRefetchTimer.Stop();
			m_configRefetchTimer.Dispose();
		}
		
			
		// Continue to refetch the config
		SecureConfigHelper.getConfig("sc-dailyspinconfig", DeserializeDailySpinConfig);
	}
	
	private void DeserializeDailySpinConfig(string config)
	{
		if (config != null)
		{
			UnityEngine.Debug.LogFormat("DailySpinModel.DeserializeDailySpinConfig - Config Received:\n{0}", config);
			// The top level maps each config key to a wheel config dictionary.
			m_wheelConfigs = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;
			InitModelFromConfig(m_sConfigKey);
		}
		else
		{
			m_bConfigComplete = false;
			
			// Config was not fetched, we need to try again
			m_configRefetchTimer = new System.Timers.Timer(5000);
			
			// One-shot; a further failure creates a new timer here.
			m_configRefetchTimer.AutoReset = false;
            m_configRefetchTimer.Elapsed += new ElapsedEventHandler(InitConfigData);
            m_configRefetchTimer.Start();
		}
	}
	
	/// <summary>
	/// Builds a fresh WheelModel from the named config: animation data first, then wedges in list
	/// order, summing weights and segment counts. Indexes count only dictionary entries. An unknown
	/// key logs an error and keeps the previous model and key.
	/// </summary>
	private void InitModelFromConfig(string configKey)
	{
		if (m_wheelConfigs == null)
		{
			UnityEngine.Debug.LogError("DailySpinModel.InitModelFromConfig: ERROR! Daily spin initialization was attempted before daily spin config was loaded");
			return;
		}
		
		object curConfigObject;
		m_wheelConfigs.TryGetValue(configKey, out curConfigObject);
		Dictionary<string, object> curConfigVersion = curConfigObject as Dictionary<string, object>;
		
		if (curConfigVersion != null)
		{
			m_bConfigSwitched = true;
			
			m_sConfigKey = configKey;
			m_curWheelConfig = curConfigVersion;
			m_wheelModel = new WheelModel();
			
			// The "animation" and "wedges" keys must exist, since both are read with the indexer.
			if(m_curWheelConfig["animation"] != null)
			{
				m_wheelModel.InitAnimationData(m_curWheelConfig["animation"]);
			}

			m_wheelModel.Wedges = new List<WedgeModel>();

			int segmentCount = 0;
			
			List<object> wedgeList = m_curWheelConfig["wedges"] as List<object>;
			if (wedgeList != null)
			{
				int index = 0;
				foreach(object wedge in wedgeList)
				{
					if (wedge is Dictionary<string, object>)
					{
						WedgeModel newWedge = new WedgeModel(wedge as Dictionary<string, object>);
						
						// Segment counts and weights are truncated to int.
						segmentCount += (int)newWedge.SegmentCount;
						
						m_wheelModel.TotalWeight += (int)newWedge.Weight;
						
						newWedge.index = index;
						m_wheelModel.Wedges.Add(newWedge);
						index++;
					}
				}
			}
			
			m_wheelModel.NumSegments = segmentCount;
			
			// MiniJSON gives whole numbers as long.
			if (m_curWheelConfig["segmentCount"] is long)
			{
				// A mismatch only logs; the computed count is kept.
				if ((long)m_curWheelConfig["segmentCount"] != m_wheelModel.NumSegments)
				{
					UnityEngine.Debug.LogErrorFormat("ERROR: Config specifies wheel segment count of {0}, actual wheel segment count {1}", m_curWheelConfig["segmentCount"].ToString(), m_wheelModel.NumSegments);
				}
			}
			
			m_bConfigComplete = true;
		}
		else
		{
			UnityEngine.Debug.LogErrorFormat("DailySpinModel.InitModelFromConfig - ERROR! no configuration found for config key {0}", configKey);
		}
	}
	
}
