/*
 * Keeps the player's persistent state as a single long-lived Unity component. Chip, experience and
 * level counters live in lazily created BalanceDataStore components, and keyed BlobDataStore
 * objects sit in a static dictionary. The auth token, user name, login preference and tutorial
 * progress are kept in PlayerPrefs. Several setters only change memory and raise a flag; Update
 * then writes flagged values each frame, retries pending network-error dialogs and last-played
 * checks, and applies a user change. Pausing or quitting forces everything to be written, and
 * resuming forces a reload. The static accessors go through Instance, so Awake must have run
 * first.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using PRSVault;
using UnityEngine;

public class PersistentDataManager : MonoBehaviour {
	private static PersistentDataManager _instance = null;
	public static GameObject PreLobbyLoadingScreen = null;

	public static bool LoginInProgress = false;

	public static int InitialChipValue = 25000;
	//The amount of chips that Facebook users get as a starting boost
	public static int FacebookBonus = 20000;

	//ALL TIMES ARE IN MILLISECONDS
	private static readonly double blobWriteTime = 10 * 1000; //Time to wait before writing blob data to server
	private static readonly double blobFetchTime = 10 * 1000;//Time to wait before fetching server blob data

	public static PersistentDataManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// Only the first instance is kept: a later one destroys its own component and returns before
	/// any setup. The surviving one starts Facebook if needed, then reads the auth token and login
	/// preference from PlayerPrefs before Start or Update runs.
	/// </summary>
	private void Awake() {
		//If there is already another instance of the Persistent Data Manager, destroy this one
		if(_instance != null && _instance != this) {
			Destroy(this);
			return;
		}

		_instance = this;
		// Set this PersistentDataManager to be persistent
		DontDestroyOnLoad(_instance);

		if(!FB.IsInitialized) {
			Debug.Log("initializing facebook");
			FB.Init(FacebookInitialized);
		}

		//Initialize auth token
		LoadAuthToken();
		LoadLoginPreference();

	}

	// Use this for initialization
	void Start () {
		Debug.Log("PersistenDataManager.Start()");
		// Each balance store is created on first access if this object has no matching component
		// yet.
		ExpManager.Init();
		ChipValueStore.ForceLoad();
		ExpValueStore.ForceLoad();
		LevelValueStore.ForceLoad();

		//Initialize our BlobDataStores
		AddDataStore(SaveDataKeys.BlobID);

		// Writing a value creates the ad blob store on demand and sets banner ads on; the other
		// blob stores are only registered here.
		AddBlobData(AdDataKeys.BlobID, AdDataKeys.BannerAdsEnabledKey, 1);
		AddDataStore(UISettingsKeys.BlobID);
		AddDataStore(SwrveSettingsKeys.BlobID);
	}

	/// <summary>
	/// Subscribing forwards straight to the chip or experience store, so it forces that store to be
	/// created and needs Instance.
	/// </summary>
	public static event Action<long> OnChipsModified {
		add { ChipValueStore.OnDataModified += value; }
		remove { ChipValueStore.OnDataModified -= value; }
	}
	public static event Action<long> OnExpModified {
		add { ExpValueStore.OnDataModified += value; }
		remove { ExpValueStore.OnDataModified -= value; }
	}

	private static readonly string chipValueKey = "chips";

	/// <summary>
	/// Resolves once and caches in a static field. It first looks for an existing BalanceDataStore
	/// on this object with the chips key. Only if there is none does it add a component, turn on
	/// local delta saving under the same key and load the local save. The experience and level
	/// stores below follow the same steps with their own keys.
	/// </summary>
	private static IDataStore ChipValueStore {
		get {
			if(_chipValue == null) {
				_chipValue = Instance.FindBalanceStore(chipValueKey);
				//Create a new chip value
				if(_chipValue == null) {
					_chipValue = Instance.gameObject.AddComponent<BalanceDataStore>().Init(chipValueKey, 0, 10000, 30000);
					_chipValue.SetSaveDeltaLocally(true, chipValueKey);
					_chipValue.LoadLocalSave();
				}
			}
			return _chipValue;
		}
	}

	private static readonly string expValueKey = "xp";

	private static IDataStore ExpValueStore {
		get {
			if(_expValue == null) {
				_expValue = Instance.FindBalanceStore(expValueKey);
				//Create a new value
				if(_expValue == null) {
					_expValue = Instance.gameObject.AddComponent<BalanceDataStore>().Init(expValueKey, 0, 10000, 30000);
					_expValue.SetSaveDeltaLocally(true, expValueKey);
					_expValue.LoadLocalSave();
				}
			}
			return _expValue;
		}
	}

	private static readonly string levelValueKey = "level";

	private static IDataStore LevelValueStore {
		get {
			if(_levelValue == null) {
				_levelValue = Instance.FindBalanceStore(levelValueKey);
				//Create a new value
				if(_levelValue == null) {
					_levelValue = Instance.gameObject.AddComponent<BalanceDataStore>().Init(levelValueKey, 0, 10000, 30000);
					_levelValue.SetSaveDeltaLocally(true, levelValueKey);
					_levelValue.LoadLocalSave();
				}
			}
			return _levelValue;
		}
	}

	/// <summary>
	/// Returns the first BalanceDataStore whose key matches, or null, which tells the caller to
	/// create one.
	/// </summary>
	private IDataStore FindBalanceStore(string key) {
		BalanceDataStore[] dataStores = gameObject.GetComponents<BalanceDataStore>();
		if(dataStores != null) {
			for(int i = 0; i < dataStores.Length; i++) {
				if(dataStores[i].MatchKey(key)) {
					return dataStores[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Set by UserChange; Update handles it on the next frame and clears it.
	/// </summary>
	private static bool _userChange = false;

	/// <summary>
	/// While this holds a dialog, DisplayNetworkError opens no second one.
	/// </summary>
	private static GameObject NetworkErrorDialog = null;
	/// <summary>
	/// True while a dialog is wanted but DialogFactory has no instance yet.
	/// </summary>
	private static bool _waitingToDisplayNetworkError = false;
	// Set by the last-played timer's thread; Update runs the check on the main thread.
	private static volatile bool _lastPlayedRefreshDue = false;

	/// <summary>
	/// Static caches filled by the properties above; ForceSave checks them for null so saving does
	/// not create stores.
	/// </summary>
	private static IDataStore _chipValue;
	private static IDataStore _expValue;
	private static IDataStore _levelValue;

	// Update is called once per frame
	void Update () {
		//display network error dialog
		if(_waitingToDisplayNetworkError) {
			DisplayNetworkError();
		}

		// The flag is cleared and the check is run here, so the blob reads and writes happen on
		// the main thread; the handler uses the timer, hence the null check.
		if(_lastPlayedRefreshDue && m_lastPlayedRefreshTimer != null) {
			_lastPlayedRefreshDue = false;
			LastPlayedRefreshTimerElapsed(null, null);
		}

		// The blobs are purged before the 'initialized' entries are added, so the purge cannot
		// wipe the new entries. Each store is then written at once and the balance stores
		// reloaded.
		if(_userChange) {
			foreach(BlobDataStore store in _dataStores.Values) {
				store.Purge();
			}
			SaveAuthToken();
			AddBlobData(SaveDataKeys.BlobID, "initialized", true);
			AddBlobData(AdDataKeys.BlobID, "initialized", true);
			AddBlobData(UISettingsKeys.BlobID, "initialized", true);
			AddBlobData(SwrveSettingsKeys.BlobID, "initialized", true);

			foreach(BlobDataStore store in _dataStores.Values) {
				store.ForceWrite();
			}

			ExpValueStore.ForceLoad();
			ChipValueStore.ForceLoad();
			LevelValueStore.ForceLoad();
			_userChange = false;
		}

		// Every blob store gets its per-frame update after any user change has been applied.
		foreach(BlobDataStore store in _dataStores.Values) {
			store.Update();
		}

		// Pending auth token and login preference changes reach PlayerPrefs here, clearing their
		// flags.
		if(_bAuthTokenDirty) {
			SaveAuthToken();
		}

		if(_bNeedToSaveLoginPreference) {
			SaveLoginPreference();
		}

		// Facebook data is refreshed only for a Facebook login preference, with Facebook in use,
		// an auth token present and stale data reported.
		if(LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN &&
			FacebookManager.UseFacebook &&
			AuthTokenManager.instance.GetAuthToken() != null &&
			FacebookManager.FacebookDataNeedsToBeUpdated) {
			FacebookManager.UpdateFacebookData();
		}

		// Requests a picture for any friend whose picture is still null.
		if(FacebookManager.FriendCount > 0) {
			foreach(FacebookFriend friend in FacebookManager.Friends) {
				//If we haven't requested the picture yet, do so now.
				if(friend.Picture == null) {
					StartCoroutine(friend.GetTextureFromURL());
				}
			}
		}
	}

	public static void ModifyChipCount(int amount) {
		ModifyChipCount((long)amount);
	}

	/// <summary>
	/// Positive amounts are added. Zero and negative amounts go to SubtractValue as their absolute
	/// value, so -500 subtracts 500.
	/// </summary>
	public static void ModifyChipCount(long amount) {
		if(amount > 0) {
			ChipValueStore.AddValue((uint)amount);
		} else {
			ChipValueStore.SubtractValue((uint)Math.Abs(amount));
		}
	}

	public static long GetChips() {
		return ChipValueStore.GetValue();
	}

	public static long GetEXP() {
		return ExpValueStore.GetValue();
	}

	public static void AddEXP(uint amount) {
		ExpValueStore.AddValue(amount);
	}

	public static void SetEXP(long amount) {
		ExpValueStore.SetValue(amount);
	}

	/// <summary>
	/// A stored level of zero or below is reported as level 1.
	/// </summary>
	public static long GetLevel() {
		if(LevelValueStore.GetValue() > 0) {
			return LevelValueStore.GetValue();
		} else {
			return 1;
		}
	}

	public static void AddLevels(uint amount = 1) {
		LevelValueStore.AddValue(amount);
	}

	/// <summary>
	/// Writes every blob store and saves only the balance stores already created. It then writes
	/// the auth token and login preference whether or not they are flagged.
	/// </summary>
	void ForceSave() {
		foreach(BlobDataStore store in _dataStores.Values) {
			store.ForceWrite();
		}
		if(_expValue != null) {
			_expValue.ForceSave();
		}
		if(_chipValue != null) {
			_chipValue.ForceSave();
		}
		if(_levelValue != null) {
			_levelValue.ForceSave();
		}
		SaveAuthToken();
		SaveLoginPreference();
	}

	/// <summary>
	/// Fetches each blob store and reloads the auth token from PlayerPrefs, which replaces any
	/// token not yet written. It then reloads the three balance stores, creating any that are
	/// missing.
	/// </summary>
	void ForceLoad() {
		foreach(BlobDataStore store in _dataStores.Values) {
			store.ForceFetch();
		}
		LoadAuthToken();
		ChipValueStore.ForceLoad();
		LevelValueStore.ForceLoad();
		ExpValueStore.ForceLoad();
	}

	private void OnApplicationPause(bool paused) {
		if(paused) {
			//Save persistent data
			ForceSave();
		} else {
			//force App to load whatever data is persistent
			ForceLoad();
		}
	}

	/// <summary>
	/// After a full save, each balance store gets its exit call and the token and blobs are written
	/// again. The last-played timer is then stopped and disposed so it fires no more.
	/// </summary>
	public void OnApplicationQuit() {
		//I don't think OnApplicationPause is called when exiting, so save when exiting
		ForceSave();
		ExpValueStore.ExitApp();
		ChipValueStore.ExitApp();
		LevelValueStore.ExitApp();
		SaveAuthToken();
		foreach(BlobDataStore store in _dataStores.Values) {
			store.ForceWrite();
		}

		if(Instance.m_lastPlayedRefreshTimer != null) {
			Instance.m_lastPlayedRefreshTimer.Stop();
			Instance.m_lastPlayedRefreshTimer.Dispose();
			Instance.m_lastPlayedRefreshTimer = null;
		}
	}

	/// <summary>
	/// Only raises a flag; the purge and reload happen on the next Update.
	/// </summary>
	public static void UserChange() {
		_userChange = true;
	}

	//Called in AppStateLogin to make sure all of the data is synchronized
	public static bool UpdatedFromServer() {
		// True only when all three balance stores and every blob store report a server update.
		return BalanceStoresUpdatedFromServer() && BlobsUpdatedFromServer();
	}

	public static bool BalanceStoresUpdatedFromServer() {
		return ExpValueStore.UpdatedFromServer() && LevelValueStore.UpdatedFromServer() && ChipValueStore.UpdatedFromServer();
	}

	/// <summary>
	/// An unknown blob ID counts as not updated.
	/// </summary>
	public static bool BlobUpdatedFromServer(string blobID) {
		if(_dataStores.ContainsKey(blobID)) {
			return _dataStores[blobID].UpdatedFromServer();
		}
		return false;
	}

	/// <summary>
	/// Logs every store's status, then returns false at the first store not yet updated; with no
	/// stores it returns true.
	/// </summary>
	static bool BlobsUpdatedFromServer() {
		string testString = "BlobsUpdateFromServer:\n";
		foreach(BlobDataStore store in _dataStores.Values) {
			testString += store.DataStoreID + ": " + store.UpdatedFromServer() + "\n";
		}
		Debug.Log(testString);
		foreach(BlobDataStore store in _dataStores.Values) {
			if(!store.UpdatedFromServer()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// AddBlobData creates entries on demand, while the read and save accessors treat a missing ID
	/// as empty.
	/// </summary>
	private static Dictionary<string, BlobDataStore> _dataStores = new Dictionary<string, BlobDataStore>();

	//Blob Accessors
	public static void AddBlobData(string BlobID, string dataKey, object data) {
		// Writing to an unknown blob ID registers a new store for it first.
		if(!_dataStores.ContainsKey(BlobID) || _dataStores[BlobID] == null) {
			AddDataStore(BlobID);
		}
		_dataStores[BlobID].UpdateValue(dataKey, data);
	}
	
	//Blob Accessors
	public static void RequestBlobSave(string BlobID) {
		// Does nothing when no store has this ID.
		if(_dataStores.ContainsKey(BlobID) && _dataStores[BlobID] != null){
			_dataStores[BlobID].RequestSave();
		}
	}
	
	public static object GetBlobData(string BlobID, string dataKey) {
		if(_dataStores.ContainsKey(BlobID) && _dataStores[BlobID] != null) {
			return _dataStores[BlobID].GetValue(dataKey);
		}
		return null;
	}

	public static string GetBlobString(string BlobID, string dataKey, string defaultValue = null) {
		object value = GetBlobData(BlobID, dataKey);
		// A non-string value, such as a number, yields the default rather than being converted.
		if(value != null && value is string) {
			return value as string;
		}
		return defaultValue;
	}

	/// <summary>
	/// Convert.ChangeType turns a stored string "12" into 12 and a double 3.7 into 4. A null or
	/// unconvertible value throws, is caught and yields the default.
	/// </summary>
	public static int GetBlobInt(string BlobID, string dataKey, int defaultValue = 0) {
		object value = null;
		try {
			value = Convert.ChangeType(GetBlobData(BlobID, dataKey), typeof(int));
		} catch(Exception) {
			
		}
		if(value != null && value is int) {
			return (int)value;
		}
		return defaultValue;
	}

	/// <summary>
	/// Converts the same way to float; a missing or unconvertible value gives the default.
	/// </summary>
	public static float GetBlobFloat(string BlobID, string dataKey, float defaultValue = 0.0f) {
		object value = null;
		try {
			value = Convert.ChangeType(GetBlobData(BlobID, dataKey), typeof(float));
		} catch(Exception) {
			
		}
		if(value != null) {
			return (float)value;
		}
		return defaultValue;
	}

	/// <summary>
	/// An existing store is kept with its data; a new one gets the 10-second write and fetch
	/// intervals above.
	/// </summary>
	public static void AddDataStore(string BlobID) {
		if(_dataStores != null && !_dataStores.ContainsKey(BlobID)) {
			_dataStores[BlobID] = new BlobDataStore(BlobID, blobWriteTime, blobFetchTime);
		}
	}

	private static readonly string AuthTokenKey = "authToken";
	private static string _authTokenString = null;
	private static bool _bAuthTokenDirty = false;

	/// <summary>
	/// Only updates memory and flags the token; Update writes it on the next frame.
	/// </summary>
	public static void SetLocalAuthTokenSave(string token) {
		_authTokenString = token;
		_bAuthTokenDirty = true;
	}

	/// <summary>
	/// Reads PlayerPrefs on first use, then returns the cached string.
	/// </summary>
	public static string GetLocalAuthTokenSave() {
		if(_authTokenString == null) {
			LoadAuthToken();
		}
		return _authTokenString;
	}

	static void SaveAuthToken() {
		PlayerPrefs.SetString(AuthTokenKey, _authTokenString);
		_bAuthTokenDirty = false;
	}

	static void LoadAuthToken() {
		// A fallback string stands in when no token was saved, so the cache is not null
		// afterwards; any pending dirty flag is cleared.
		_authTokenString = PlayerPrefs.GetString(AuthTokenKey, "DefaultString");
		_bAuthTokenDirty = false;
	}

	#region User Name
	private static readonly string UserNameKey = "username";
	private static string _userName = null;

	public static string UserName {
		get {
			// Reads PlayerPrefs once. An empty result is cached as string.Empty, which is not
			// null, so it is not read again.
			if(_userName == null) {
				_userName = PlayerPrefs.GetString(UserNameKey, string.Empty);
			}
			return _userName;
		}
		set {
			_userName = value;
			// A null or empty name changes only the in-memory value and is not written to
			// PlayerPrefs.
			if((_userName != null) && (_userName != string.Empty)) {
				PlayerPrefs.SetString(UserNameKey, value);
			}
		}
	}

	/// <summary>
	/// Uses the profile's username entry only when it is a non-empty string; otherwise UserName
	/// stays unchanged.
	/// </summary>
	public static void SetUserNameFromProfile(Dictionary<string, object> profile) {
		if((profile != null) && (profile.ContainsKey(UserNameKey))) {
			string un = profile[UserNameKey] as string;
			if((un != null) & (un != string.Empty)) {
				UserName = un;
			}
		}
	}
	#endregion END User Name

	#region Login Preference

	private static bool _bNeedToSaveLoginPreference = false;
	private static readonly string LoginPrefKey = "loginPref";
	private static LOGIN_TYPE _loginPreference = LOGIN_TYPE.NO_PREFERENCE;

	public static LOGIN_TYPE LoginPreference {
		get {
			return _loginPreference;
		}

		// Values outside LOGIN_TYPE are ignored; valid ones are stored and flagged so Update saves
		// them.
		set {
			if(IsIntValidLoginPref((int)value)) {
				Debug.LogFormat("Login Preference set to: {0}", value);
				_loginPreference = value;
				_bNeedToSaveLoginPreference = true;
			}
		}
	}

	static void SaveLoginPreference() {
		PlayerPrefs.SetInt(LoginPrefKey, (int)_loginPreference);
		_bNeedToSaveLoginPreference = false;
	}

	/// <summary>
	/// Skipped while a change is pending, so an unsaved preference is not overwritten. A missing
	/// key reads as 0 and is checked like any stored number. An undefined value resets to
	/// NO_PREFERENCE and is flagged for saving.
	/// </summary>
	static void LoadLoginPreference() {
		if(_bNeedToSaveLoginPreference == false) {
			int pref = PlayerPrefs.GetInt(LoginPrefKey);
			if(IsIntValidLoginPref(pref)) {
				_loginPreference = (LOGIN_TYPE)Enum.Parse(typeof(LOGIN_TYPE), pref.ToString());
			} else {
				_loginPreference = LOGIN_TYPE.NO_PREFERENCE;
				_bNeedToSaveLoginPreference = true;
			}
		}
	}

	static bool IsIntValidLoginPref(int preference) {
		return Enum.IsDefined(typeof(LOGIN_TYPE), (LOGIN_TYPE)preference);
	}

	#endregion

	#region FTUE
	/// <summary>
	/// Steps in order of progress, which the &gt;= test in FTUEComplete relies on; INVALID,
	/// READY_FOR_FTUE and JOINT_COMPLETE share the value they are set to.
	/// </summary>
	public enum FTUEStates {
		UNINITIALIZED			= -1,
		INVALID					= UNINITIALIZED,
		FTUE_CHIP_AWARD			= 0,
		BIG_SPIN_RUNNING		= 1,
		BIG_SPIN_COMPLETE		= 2,
		READY_FOR_FTUE			= BIG_SPIN_COMPLETE,
		LOGIN					= 3,
		LOBBY					= 4,
		FIRST_SLOT_PLAYING		= 5,
		FIRST_LEVEL				= 6,
		USE_CHARM				= 7,
		SECOND_SLOT				= 8,
		FTUE_COMPLETE			= 9,
		JOINT_COMPLETE			= FTUE_COMPLETE,
	}

	private static FTUEStates _FTUEState	= FTUEStates.UNINITIALIZED;
	public static bool FTUEComplete() => GetFTUEState() >= FTUEStates.FTUE_COMPLETE;

	/// <summary>
	/// Returns the cache once it is above UNINITIALIZED. Otherwise PlayerPrefs is read: a missing
	/// key or a stored -1 moves to FTUE_CHIP_AWARD and saves it. A number that is no defined state,
	/// such as 42, becomes FTUE_COMPLETE in memory only.
	/// </summary>
	public static FTUEStates GetFTUEState() {
		if(_FTUEState > FTUEStates.UNINITIALIZED) {
			return _FTUEState;
		}

		int loadState = PlayerPrefs.GetInt("FTUE", (int)FTUEStates.UNINITIALIZED);
		if(Enum.IsDefined(typeof(FTUEStates), loadState)) {
			_FTUEState = (FTUEStates)Enum.ToObject(typeof(FTUEStates), loadState);
			if(_FTUEState == FTUEStates.UNINITIALIZED) {
				SetFTUEState(FTUEStates.FTUE_CHIP_AWARD);
			}
		} else {
			_FTUEState = FTUEStates.FTUE_COMPLETE;
		}
		Debug.LogFormat("Loaded FTUE state {0}", Enum.GetName(typeof(FTUEStates), _FTUEState));
		return _FTUEState;
	}

	/// <summary>
	/// Setting the current state again does nothing; a change is logged to analytics and saved at
	/// once.
	/// </summary>
	public static void SetFTUEState(FTUEStates newState) {
		if(newState != _FTUEState) {
			_FTUEState = newState;
			AnalyticsHelper.LogTutorialStep(newState);
			PlayerPrefs.SetInt("FTUE", (int)_FTUEState);
			Debug.LogFormat("FTUE state changed to: {0}", Enum.GetName(typeof(FTUEStates), _FTUEState));
		}
	}
	#endregion //FTUE

	#region Last Played

	/// <summary>
	/// Exists only while waiting for the save blob to sync; it ticks every 5 seconds on a
	/// thread-pool thread.
	/// </summary>
	private System.Timers.Timer m_lastPlayedRefreshTimer;
	/// <summary>
	/// DateTime.MinValue means no session start is waiting.
	/// </summary>
	private DateTime m_cachedLastPlayedTime = DateTime.MinValue;


	/// <summary>
	/// With the save blob synced, the streak is checked now. Otherwise the first call's time is
	/// kept, so later calls before the sync do not move it, and a repeating timer is started once.
	/// </summary>
	public static void UpdateLastPlayedTime() {

		if(BlobUpdatedFromServer(SaveDataKeys.BlobID)) {
			CheckLastPlayed(DateTime.Now);
		} else {
			if(Instance.m_cachedLastPlayedTime == DateTime.MinValue) {
				Instance.m_cachedLastPlayedTime = DateTime.Now;
			}
			if(Instance.m_lastPlayedRefreshTimer == null) {
				Instance.m_lastPlayedRefreshTimer = new System.Timers.Timer(5000.0);
				Instance.m_lastPlayedRefreshTimer.Elapsed += (sender, e) => _lastPlayedRefreshDue = true;
				Instance.m_lastPlayedRefreshTimer.AutoReset = true;
				Instance.m_lastPlayedRefreshTimer.Start();
			}
		}
	}

	/// <summary>
	/// Runs on the main thread, from Update, once the timer (on a thread-pool thread) has marked
	/// it due, so the blob check and writes stay on the main thread.
	/// </summary>
	private static void LastPlayedRefreshTimerElapsed(System.Object sender, System.Timers.ElapsedEventArgs e) {
		// Until the save blob syncs this does nothing and the timer keeps ticking. Once it syncs,
		// the timer is torn down before the check, and the cached time is cleared after it.
		if(BlobUpdatedFromServer(SaveDataKeys.BlobID)) {
			Instance.m_lastPlayedRefreshTimer.Stop();
			Instance.m_lastPlayedRefreshTimer.Dispose();
			Instance.m_lastPlayedRefreshTimer = null;
			CheckLastPlayed(Instance.m_cachedLastPlayedTime);
			Instance.m_cachedLastPlayedTime = DateTime.MinValue;
		}
	}

	/// <summary>
	/// Updates the daily streak in the save blob. A gap of at least a full day since the last play
	/// restarts it at 1: 30 hours gives Floor(1.25) = 1. A shorter gap sets it to the days since
	/// the streak began, rounded up: 2.3 gives 3.
	/// </summary>
	private static void CheckLastPlayed(DateTime startOfSession) {
		if(startOfSession == DateTime.MinValue) {
			Debug.LogErrorFormat("PersistentDataManager.CheckLastPlayed()\nInvalid startOfSession: {0}", startOfSession);
			return;
		}

		//get lastPlayTime
		DateTime prevPlayTime;
		// A missing or unparsable last-play time becomes DateTime.MinValue, so the gap is huge and
		// the streak restarts.
		try {
			string prev = GetBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastPlayTime) as string;
			prevPlayTime = DateTime.Parse(prev);
		} catch(Exception e) {
			Debug.LogErrorFormat("PersistentDataManager.CheckLastPlayed()\nException: {0}", e.Message);
			prevPlayTime = DateTime.MinValue;
		}

		//Calculate
		if(Math.Floor((startOfSession - prevPlayTime).TotalDays) > 0) {
			AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.consecutiveDaysPlayed, 1);
			AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.startConsecutiveDaysPlayed, startOfSession.ToString());
		} else {
			// If the streak start cannot be read, the streak restarts at 1 from this session.
			try {
				DateTime prevStartStreak = DateTime.Parse(GetBlobData(SaveDataKeys.BlobID, SaveDataKeys.startConsecutiveDaysPlayed) as string);
				TimeSpan timePlayed = startOfSession - prevStartStreak;
				AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.consecutiveDaysPlayed, Math.Ceiling(timePlayed.TotalDays));

			} catch(Exception e) {
				Debug.LogErrorFormat("PersistentDataManager.CheckLastPlayed()\nException: {0}", e.Message);
				AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.consecutiveDaysPlayed, 1);
				AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.startConsecutiveDaysPlayed, startOfSession.ToString());
			}
		}

		// Written on every path past the first check, so the next session measures its gap from
		// this one.
		AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastPlayTime, startOfSession.ToString());
	}

	#endregion

	#region Ads
	private static bool _bShouldUpdateSwrveID = true;

	#endregion

	#region Facebook
	/// <summary>
	/// Runs when FB.Init finishes; a logged-in session is checked by refreshing its access token.
	/// </summary>
	private static void FacebookInitialized() {
		Debug.LogFormat("PersistentDataManager.FacebookInitialized()\nFB.IsLoggedIn: {0}", FB.IsLoggedIn);
		if(FB.IsLoggedIn) {
			//need to check if our session is valid
			FB.Mobile.RefreshCurrentAccessToken(FacebookAccessTokenRefresh);
		}
	}

	/// <summary>
	/// A refresh that returns no access token logs the user out of Facebook.
	/// </summary>
	private static void FacebookAccessTokenRefresh(IAccessTokenRefreshResult result) {
		if(result.AccessToken == null) {
			//We aren't logged onto Facebook, logout.
			FB.LogOut();
		}
	}

	#endregion
	/// <summary>
	/// If DialogFactory has no instance yet, the request is remembered and Update calls this again
	/// each frame.
	/// </summary>
	public static void DisplayNetworkError() {
		if(NetworkErrorDialog == null) {
			if(DialogFactory.Instance != null) {
				NetworkErrorDialog = DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, null, null);
				_waitingToDisplayNetworkError = false;
			} else {
				_waitingToDisplayNetworkError = true;
			}
		}
	}

	public static bool NetworkErrorDisplayed() {
		return NetworkErrorDialog != null;
	}

}//End Persistent Data Manager
