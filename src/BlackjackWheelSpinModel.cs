/*
 * Holds the lazily built singleton wheel configuration and draws weighted spin results from it.
 * The constructor reads the blackjack variant's wheel-config text and parses it into a WheelModel
 * of weighted wedges; if that text is null, it retries on a one-shot 5-second timer. Setting
 * ConfigKey to different text after a successful parse rebuilds the model and raises
 * ConfigSwitched, which the spin animator reads to rebuild its wedges. GenerateSpinResult turns a
 * weighted draw into a BlackjackSpinResult, and the nested SetFinalRotation converts its winning
 * index into a wheel angle.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using Casino_BlackJack;

using System.Timers;

public class BlackjackWheelSpinModel
{
	private System.Timers.Timer m_configRefetchTimer;
	public const string CONFIG_KEY_DEFAULT = "default";

	private static BlackjackWheelSpinModel _instance = null;
	private bool m_bConfigSwitched;
	private bool m_bInitComplete;
	private Dictionary<string, object> m_wheelConfigs;
	private Dictionary<string, object> m_curWheelConfig;
	private bool m_bConfigComplete; // once this is true, we can start to spin...
	private WheelModel m_wheelModel;
	/// <summary>
	/// Overwritten by the constructor with the variant's config text, which InitModelFromConfig
	/// parses as JSON.
	/// </summary>
	private string m_sConfigKey = "blackjack";

	// Singleton class
	private BlackjackWheelSpinModel()
	{
		InitConfigData( null, null );
	}

	public class BlackjackSpinResult : DailySpinResult
	{		
		public BlackjackSpinResult()
		{
		}
		
		/// <summary>
		/// Aims at one peg of the winning wedge and adds random jitter. With 3 pegs of 10 degrees,
		/// firstPegRotation is -15 + 5 = -10, so the pegs sit at -10, 0 and +10 from the wedge's
		/// own angle. With FinalRotationPostBuffer 2 the jitter range is 10 - 4 = 6, shifted to lie
		/// between -3 and +3 degrees. A buffer of half a segment or more gives no jitter, and an
		/// out-of-range WinIndex leaves the final rotation untouched here.
		/// </summary>
		public void SetFinalRotation( List<BlackjackSpinWheelWedgeMediator> wedgeMediators )
		{
			if(WinIndex >= 0 && WinIndex < wedgeMediators.Count){
				BlackjackSpinWheelWedgeMediator targetWedge = wedgeMediators[WinIndex];
				// Unity's int Range excludes the max, so this picks any peg index; with one peg it
				// returns 0.
				int pegIndex = UnityEngine.Random.Range(0, targetWedge.NumPegs);
				float firstPegRotation = -(targetWedge.NumPegs*targetWedge.DegreesPerSegment)/2 + targetWedge.DegreesPerSegment/2;
				m_fFinalRotation = targetWedge.RotationAroundWheel + firstPegRotation + pegIndex*targetWedge.DegreesPerSegment;
			
				float fRotationOffsetRange = targetWedge.DegreesPerSegment - FinalRotationPostBuffer * 2f;
				if( fRotationOffsetRange > 0 ){
					float fRotationOffset = (UnityEngine.Random.value*fRotationOffsetRange);
					m_fFinalRotation += fRotationOffset - fRotationOffsetRange/2;
				}
			}
		}
	}
	
	public static bool ConfigSwitched
	{
		get{ return Instance.m_bConfigSwitched; }
		set{ Instance.m_bConfigSwitched = value; }
	}
	public static string ConfigKey
	{
		get{ return Instance.m_sConfigKey; }
		set
		{ 
			// Only a changed value is taken. It is reparsed at once only if a config has already
			// loaded; otherwise it is just stored.
			if( value != Instance.m_sConfigKey )
			{
				Instance.m_sConfigKey = value;
				if( Instance.m_bConfigComplete )
				{
					Instance.InitModelFromConfig( Instance.m_sConfigKey );
			
				}
			}
		}
	}
	
	public static bool InitComplete
	{
		get{ return Instance.m_bInitComplete; }
	}
	public static bool ConfigComplete
	{
		get{ return Instance.m_bConfigComplete; }
	}
	
	public static WheelModel WheelData
	{
		get{ return Instance.m_wheelModel; }
		set{ Instance.m_wheelModel = value; }
	}

	//our singleton instanciator
	public static BlackjackWheelSpinModel Instance
	{	
		get{ 
			// Creating the instance runs the constructor, which reads BlackJackGame.Instance and
			// parses the config, so the first access to any static member here triggers that load.
			if( _instance == null ) {
				_instance = new BlackjackWheelSpinModel();
				_instance.Init( null, null );
			}
			
			return _instance;
		}
	}
	
	public static BlackjackSpinResult GenerateSpinResult()
	{
		//pick a random slot, with weighting!
		int randomInt = UnityEngine.Random.Range( 0, Instance.m_wheelModel.GetTotalWeight() );
		// The draw lies in [0, total weight) because Unity's integer Range excludes the max. With
		// weights 1, 3 and 6 (total 10), a draw of 3 passes the first wedge (running 1) and lands
		// in the second (running 4). If no running weight exceeds the draw, the result keeps its
		// default fields.
		int runningWeight = 0;
		WedgeModel wonWedge = null;
		BlackjackSpinResult result = new BlackjackSpinResult();
		foreach( WedgeModel wedge in Instance.m_wheelModel.Wedges ) {
			runningWeight += (int)wedge.Weight;
			if( randomInt < runningWeight ) {
				//yay! we got a winner!
				wonWedge = wedge;
				
				result.RespinCount = (int)wonWedge.RespinAward;
				result.WinAmount = wonWedge.ChipAward;
				result.WinIndex = wonWedge.index;
				break;
			}
		}

		return result;
	}
	
	public void Init( System.Object sender, ElapsedEventArgs e )
	{
		m_bInitComplete = true;
	}
	
	~BlackjackWheelSpinModel()
	{
		if (m_configRefetchTimer != null)
		{
			m_configRefetchTimer.Stop();
			m_configRefetchTimer.Elapsed -= InitConfigData;
			m_configRefetchTimer.Dispose();
			m_configRefetchTimer = null;
		}
	}
	
	/// <summary>
	/// Also serves as the retry timer's Elapsed handler, which System.Timers raises on a
	/// thread-pool thread. Any earlier timer is stopped and disposed before the text is read again.
	/// </summary>
	private void InitConfigData( System.Object sender, ElapsedEventArgs e )
	{
		if (m_configRefetchTimer != null)
		{
			m_configRefetchTimer.Stop();
			m_configRefetchTimer.Dispose();
		}
		
		m_sConfigKey = BlackJackGame.Instance.GetVariantInfo().wheelConfig.text;
		
		DeserializeBlackjackSpinConfig(m_sConfigKey);
	}
	
	
	
	private void DeserializeBlackjackSpinConfig( string config )
	{	
		if( config != null )
		{
			UnityEngine.Debug.LogFormat("DeserializeBlackjackSpinConfig - Config Received:\n{0}",config);
			m_wheelConfigs = MiniJSON.Json.Deserialize( config ) as Dictionary<string, object>;
			InitModelFromConfig( m_sConfigKey );
		}
		else
		{
			m_bConfigComplete = false;
			// A one-shot 5000 ms retry: with AutoReset false, Elapsed fires once, and
			// InitConfigData may schedule the next attempt.
			m_configRefetchTimer = new System.Timers.Timer(5000);
			m_configRefetchTimer.AutoReset = false;
			m_configRefetchTimer.Elapsed += InitConfigData;
			m_configRefetchTimer.Start();
		}
	}
	
	//initializes the model from a specific configuration
	private void InitModelFromConfig( string json )
	{
		// A null result means the text did not parse to a JSON object; the previous model and
		// flags are then kept and an error is logged.
		Dictionary<string, object> wheelConfig = MiniJSON.Json.Deserialize( json ) as Dictionary<string, object>;
		if( wheelConfig != null )
		{
			m_bConfigSwitched = true;
			m_sConfigKey = json;
			m_curWheelConfig = wheelConfig;
			
			m_wheelModel = new WheelModel();
			
			// animations should be array, read into custom object
			if( m_curWheelConfig.ContainsKey("animation") && m_curWheelConfig["animation"] != null )
			{
				m_wheelModel.InitAnimationData( m_curWheelConfig["animation"] );
			}
			
			m_wheelModel.Wedges = new List<WedgeModel>();
			int numSegments = 0;
			// Both "wedges" and "segmentCount" must be present, since the dictionary indexer
			// throws on a missing key.
			List<object> wedges = m_curWheelConfig["wedges"] as List<object>;
			if( wedges != null )
			{
				int i=0;
				// Entries that are not JSON objects are skipped and do not use up an index, so
				// wedge.index counts only accepted wedges.
				foreach( object wheelSettings in wedges ){
					if(wheelSettings is Dictionary<string,object>)
                    {
				        WedgeModel wedge = new WedgeModel( wheelSettings as Dictionary<string,object>);
                        numSegments += (int)wedge.SegmentCount;
                        m_wheelModel.TotalWeight += (int)wedge.Weight;
                        wedge.index = i;
                        m_wheelModel.Wedges.Add(wedge);
                        i++;
                    }
				}
			}

			m_wheelModel.NumSegments = numSegments;
			// MiniJSON yields integers as long, hence the type test. Wedges of 2, 3 and 3 segments
			// total 8; a config stating 10 logs a mismatch, but the model keeps 8.
			if( m_curWheelConfig["segmentCount"] is long && (long)m_curWheelConfig["segmentCount"] != m_wheelModel.NumSegments ){
				UnityEngine.Debug.LogErrorFormat("ERROR: Config specifies wheel segment count of {0}, actual wheel segment count {1}",
                                                m_curWheelConfig["segmentCount"].ToString(), m_wheelModel.NumSegments);
			}
			
			// Set only after the model is fully built; the manager and the animator both wait on
			// this flag.
			m_bConfigComplete = true;
		}
		else
		{
			UnityEngine.Debug.LogErrorFormat("BlackjackWheelSpinModel.InitModelFromConfig - ERROR! no configuration found for config key {0}",json);
		}
	}
}
