using UnityEngine;
using System.Collections.Generic;
using System;

public class BigSpinDataModel
{
    private BigSpinDataModel() { }

    private static BigSpinDataModel _instance = null;

    public static BigSpinDataModel Instance
    {
        get
        {
            // Created on first access; the private constructor keeps this the only instance.
            if (_instance == null) {
                _instance = new BigSpinDataModel();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The input catcher.  It's added to a serializable data model so it will persist across scenes
    /// </summary>
    private GameObject m_goInputCatcher;
    public static GameObject InputCatcher
    {
        get { return Instance.m_goInputCatcher; }
        set { Instance.m_goInputCatcher = value; }
    }

    // BigSpinManager Logic -----------------------------

    private BigSpinTypes m_BigSpinType = BigSpinTypes.INVALID_TYPE;
    public static BigSpinTypes BigSpinType
    {
        get { return Instance.m_BigSpinType; }
        set { Instance.m_BigSpinType = value; }
    }

    /// <summary>
    /// Current animation state data reported by the big spin canvas
    /// </summary>
    public static string CurrentAnimationState;
    public static int CurrentAnimationStateHash;
    public static bool BigSpinIsOff
    {
        // True only while the canvas reports the off state hash.
        get { return CurrentAnimationStateHash == BigSpinAnimationStateHashes.STATE_OFF; }
    }

    #region Backing data for chip count amounts

    private string m_sSpinWinAmountString;
    private int m_iSpinWinAmount;

    private string m_sReturnWinAmountString;
    private int m_iReturnWinAmount;

    private string m_sFriendWinAmountString;
    private int m_iFriendWinAmount;

    private string m_sTotalWinAmountString;
    private int m_iTotalWinAmount;

    #endregion

    /// <summary>
    /// Reset the chip win amount - do not call this if your still using the values from the result
    /// </summary>
    public static void ResetChipAwardAmounts()
    {
        // TotalWinAmount returns to 0 through the setters.
        SpinWinAmount = 0;
        ReturnWinAmount = 0;
        FriendWinAmount = 0;
    }

    #region Chip count amount properties

    public static int SpinWinAmount
    {
        get { return Instance.m_iSpinWinAmount; }
        private set
        {
            // The null check forces the first formatting even when the value is unchanged, such as
            // the initial 0. "N0" adds group separators with no decimals, e.g. 12345 becomes
            // "12,345" in en-US.
            if (Instance.m_sSpinWinAmountString == null || Instance.m_iSpinWinAmount != value) {
                Instance.m_iSpinWinAmount = value;
                Instance.m_sSpinWinAmountString = Instance.m_iSpinWinAmount.ToString("N0");
                Instance.UpdateTotalWinAmount();
            }
        }
    }

    public static string SpinWinAmountString
    {
        get
        {
            if (Instance.m_sSpinWinAmountString == null) {
                // Assigns the field its own value so the setter fills the cached string.
                SpinWinAmount = Instance.m_iSpinWinAmount;
            }
            return Instance.m_sSpinWinAmountString;
        }
    }

    public static int ReturnWinAmount
    {
        get { return Instance.m_iReturnWinAmount; }
        private set
        {
            if (Instance.m_sReturnWinAmountString == null || Instance.m_iReturnWinAmount != value) {
                Instance.m_iReturnWinAmount = value;
                Instance.m_sReturnWinAmountString = Instance.m_iReturnWinAmount.ToString("N0");
                Instance.UpdateTotalWinAmount();
            }
        }
    }

    public static string ReturnWinAmountString
    {
        get
        {
            if (Instance.m_sReturnWinAmountString == null) {
                ReturnWinAmount = Instance.m_iReturnWinAmount;
            }
            return Instance.m_sReturnWinAmountString;
        }
    }

    public static int ReturnDays
    {
        get { return PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.consecutiveDaysPlayed, 1); }
    }

    public static int FriendWinAmount
    {
        get { return Instance.m_iFriendWinAmount; }
        private set
        {
            if (Instance.m_sFriendWinAmountString == null || Instance.m_iFriendWinAmount != value) {
                Instance.m_iFriendWinAmount = value;
                Instance.m_sFriendWinAmountString = Instance.m_iFriendWinAmount.ToString("N0");
                Instance.UpdateTotalWinAmount();
            }
        }
    }

    public static string FriendWinAmountString
    {
        get
        {
            if (Instance.m_sFriendWinAmountString == null) {
                FriendWinAmount = Instance.m_iFriendWinAmount;
            }
            return Instance.m_sFriendWinAmountString;
        }
    }

    public static void AddFriends(int numFriends = 1)
    {
        // Accumulates through the private setter; each friend adds the per-level friend reward.
        FriendWinAmount += LevelRewardManager.GetFriendRewardForLevel() * numFriends;
    }

    public static int TotalWinAmount
    {
        get { return Instance.m_iTotalWinAmount; }
    }

    public static string TotalWinAmountString
    {
        get
        {
            if (Instance.m_sTotalWinAmountString == null) {
                Instance.UpdateTotalWinAmount();
            }
            return Instance.m_sTotalWinAmountString;
        }
    }

    private void UpdateTotalWinAmount()
    {
        // Called by every amount setter, so the total and its string stay in step with the three
        // parts.
        m_iTotalWinAmount = SpinWinAmount + ReturnWinAmount + FriendWinAmount;
        m_sTotalWinAmountString = m_iTotalWinAmount.ToString("N0");
    }

    #endregion

    #region Animation states and transitions

    /// <summary>
    /// Dictionary of animation triggers that need to be set on the big spin canvas.  Use Set trigger
    /// to add a trigger to the dictionary.  The Update function on the big spin canvas will loop
    /// through the dictionary, set the trigger values and then clear the dictionary.
    /// </summary>
    private Dictionary<string, bool> m_dTriggersToSet;
    public static Dictionary<string, bool> TriggersToSet
    {
        get {
            if (Instance.m_dTriggersToSet == null) {
                Instance.m_dTriggersToSet = new Dictionary<string, bool>();
            }
            return Instance.m_dTriggersToSet;
        }
    }

    /// <summary>
    /// Add a trigger to the dictionary of triggers to set on the big spin canvas.
    /// If the trigger name already exists in the dictionary, the existing trigger will be updated.
    /// </summary>
    public static void SetTrigger(string TriggerName, bool TriggerValue = true)
    {
        // A later call for the same trigger replaces the earlier value, so only the last one is
        // applied.
        if (TriggersToSet.ContainsKey(TriggerName)) {
            TriggersToSet[TriggerName] = TriggerValue;
        }
        else {
            TriggersToSet.Add(TriggerName, TriggerValue);
        }
    }

    #endregion

    #region Large data object serialization

    /// <summary>
    /// Flag indicating that all wheel speed configs have finished loading
    /// </summary>
    private bool m_bConfigComplete;

    /// <summary>
    /// Flag indicating that all save data has been fetched - this can take a while, since we fetch 
    /// from the wheel configs.
    /// </summary>
    private bool m_bSaveDataFetched;

    /// <summary>
    /// Flag indicating that all configs have been loaded and journey is reporting data that is
    /// not related to the server time wait - on these calls we need to immediately spin the wheel
    /// if there is a spin avaiable (local, server update, or bought).
    /// </summary>
    private bool m_bBeginWheelSpin;

    /// <summary>
    /// Flag indicating if the big spin canvas has processed all deserialized data 
    /// This happens after the config is loaded and the journey has reported back
    /// </summary>
    public static bool ConfigComplete
    {
        get { return Instance.m_bConfigComplete; }
        set { Instance.m_bConfigComplete = value; }
    }

    public static bool SaveDataFetched
    {
        get { return Instance.m_bSaveDataFetched; }
        set { Instance.m_bSaveDataFetched = value; }
    }

    /// <summary>
    /// Flag indicating that all configs have been loaded and journey is reporting data that is
    /// not related to the server time wait - on these calls we need to immediately spin the wheel
    /// 
    /// This flag gets set by BigSpinWatcher during the First Touch Experience if the FTUE spin
    /// has not yet been completed.  It will remain true until Journey reports dialog open for SLOT MACHINE
    /// </summary>
    public static bool BeginWheelSpin
    {
        get { return Instance.m_bBeginWheelSpin; }
        set { Instance.m_bBeginWheelSpin = value; }
    }

    /// <summary>
    /// Flag indicating that the big spin canvas should initialize an FTUE spin when it comes up
    /// You are required to set DoDailySpin to false when you set this to true, or there's 
    /// a strong possibility a daily spin opportunity will be missed somewhere.
    /// </summary>
    private bool m_bDoFTUESpin;
    public static bool DoFTUESpin
    {
        get { return Instance.m_bDoFTUESpin; }
        set { Instance.m_bDoFTUESpin = value; }
    }

    /// <summary>
    /// Flag indicating that the big spin canvas should initialize a daily spin when it comes up
    /// You are required to set DoFTUESpin to false when you set this to true, or there's 
    /// a strong possibility an FTUE spin opportunity will be missed somewhere.
    /// </summary>
    private bool m_bDoDailySpin;
    public static bool DoDailySpin
    {
        get { return Instance.m_bDoDailySpin; }
        set { Instance.m_bDoDailySpin = value; }
    }

    private bool m_bDoTestSpin;
    public static bool DoTestSpin
    {
        get { return Instance.m_bDoTestSpin; }
        set { Instance.m_bDoTestSpin = value; }
    }

    // A test config fetched from the client resources
    private void AddTestConfig()
    {
        // Add throws if the deserialized configs already hold CONFIG_TEST. The asset must exist in
        // a Resources folder.
        if (m_dWheelConfigs != null) {
            var configAsset = Resources.Load<TextAsset>("BigSpinTestConfig");
            m_dWheelConfigs.Add(BigSpinConfigIDs.CONFIG_TEST, MiniJSON.Json.Deserialize(configAsset.text));
        }
    }

    #endregion

    #region Purchased Spin Data

    /// <summary>
    /// Set to true when a user purchases a spin.  This property will remain true until they spin 
    /// a purchased wheel.
    /// </summary>
    public static bool DisplaySpinPurchaseOption
    {
        get { return Instance.m_sPurchaseOptionConfig != null; }
    }

    private string m_sPurchaseOptionConfig;
    /// <summary>
    /// The wheel configuration that was purchased by the user.  
    /// </summary>
    public static string PurchaseOptionConfig
    {
        get { return Instance.m_sPurchaseOptionConfig; }
        set
        {
            // An empty string is stored as null, so DisplaySpinPurchaseOption is false for either.
            if (value == string.Empty) {
                Instance.m_sPurchaseOptionConfig = null;
            }
            else {
                Instance.m_sPurchaseOptionConfig = value;
            }
        }
    }

    private BuySpinMediator m_buySpinMediator;
    public static BuySpinMediator BuySpin
    {
        get { return Instance.m_buySpinMediator; }
        set
        {
            // Null is ignored, so this setter cannot clear the mediator.
            if (value != null) {
                Instance.m_buySpinMediator = value;
            }
        }
    }

    #endregion

    #region Bought spin support

    /// <summary>
    /// A list of config IDs for bought spins that the user has not played
    /// </summary>
    private List<string> m_lBoughtSpins = new List<string>();

    public static bool BoughtSpinAvailable
    {
        get
        {
            // Reading this property can replace the list with server data.
            Instance.DeserializeBoughtSpins();
            return Instance.m_lBoughtSpins.Count > 0;
        }
    }

    public static void AddBoughtSpin(string configID, bool addFront = false)
    {
        Instance.DeserializeBoughtSpins();
        if (addFront) {
            Instance.m_lBoughtSpins.Insert(0, configID);
        }
        else {
            Instance.m_lBoughtSpins.Add(configID);
        }
        Instance.SerializeBoughtSpins();
    }

    private void SerializeBoughtSpins()
    {
        string storeString = string.Empty;
        foreach (string configID in m_lBoughtSpins) {
            // seperate by newlines - wedge information indicates that slashes can actually occur
            storeString += string.Format("{0}\n", configID);
        }

        PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.savedBoughtSpins, storeString);
    }

    private void DeserializeBoughtSpins()
    {
        // Reloads from the blob only after a server update; otherwise the in-memory list stands.
        if (PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID)) {
            string boughtSpins = PersistentDataManager.GetBlobString(
                SaveDataKeys.BlobID, 
                SaveDataKeys.savedBoughtSpins, 
                null);

            // Null means the key is absent, so the in-memory list is kept. An empty string means a
            // stored empty list, so it is cleared.
            if (boughtSpins == null) {
                return;
            }

            m_lBoughtSpins.Clear();

            if (boughtSpins == string.Empty) {
                return;
            }

            string[] arrayBoughtSpins = boughtSpins.Split('\n');

            foreach (string boughtSpin in arrayBoughtSpins) {
                // The wedge string will end with a single \n - filter out empty entries
                if (boughtSpin != string.Empty && boughtSpin != null) {
                    m_lBoughtSpins.Add(boughtSpin);
                }
            }
        }
    }

    /// <summary>
    /// Get the config key of the next bought spin.  This key should be used with InitDataModelFromConfig().
    /// 
    /// Historical note - this used to remove the first bought spin off of the list, which was fine
    /// when all bought spins resulted in the user actually seeing a spin. However,if we start setting 
    /// a deferral flag because the user doesn't unlock the spin, then we will want to push the 
    /// spin config to the end of the list instead of removing it - if you do that you would end up
    /// in an infinite loop that will lock the user.
    /// </summary>
    public static string GetNextBoughtSpin()
    {
        // Does not reload from the blob; InitDataModelFromNextBoughtSpin refreshes the list
        // through BoughtSpinAvailable first.
        if (Instance.m_lBoughtSpins.Count > 0) {
            string spin = Instance.m_lBoughtSpins[0];
            return spin;
        }

        return null;
    }
    #endregion

    #region Big spin configuration handling

    /// <summary>
    /// The loaded wheel spin config data.
    /// </summary>
    private Dictionary<string, object> m_dWheelConfigs;
    public static Dictionary<string, object> WheelConfigs
    {
        get { return Instance.m_dWheelConfigs; }
    }

    public static void SetWheelConfigs(string configData)
    {
        if (configData != null) {
            // This is null if the top level is not a JSON object. The config is still marked
            // complete.
            Instance.m_dWheelConfigs = MiniJSON.Json.Deserialize(configData) as Dictionary<string, object>;
            Instance.AddTestConfig();
            Instance.m_bConfigComplete = true;
        }
    }

    /// <summary>
    /// Load the first available bought spin data into the data model - only works for 
    /// spins that are of type boughtSpin
    /// </summary>
    public static void InitDataModelFromNextBoughtSpin()
    {
        if (BoughtSpinAvailable) {
            InitDataModelFromConfig(GetNextBoughtSpin());
        }
    }

    /// <summary>
    /// The current wheel config that they user has selected (FTUE, Daily or Test config)
    /// </summary>
    private Dictionary<string, object> m_curWheelConfig;

    /// <summary>
    /// Init the wheel model data with the selected wheel config
    /// </summary>
    public static void InitDataModelFromConfig(string ConfigID)
    {
        if (WheelConfigs == null) {
            Debug.LogError("DailySpinModel.InitModelFromConfig: ERROR! Daily spin initialization was attempted before daily spin config was loaded");
            return;
        }

        if (ConfigID == null) {
            Debug.LogError("DailySpinModel.InitModelFromConfig: ERROR! Daily spin initialization was attempted with null ConfigID");
            return;
        }

        Dictionary<string, object> wheelConfig;
        // A "2.0"-suffixed key takes precedence. Example: "daily" looks up "daily2.0" first, then
        // "daily".
        if (WheelConfigs.ContainsKey((ConfigID + "2.0"))) {
            wheelConfig = WheelConfigs[ConfigID + "2.0"] as Dictionary<string, object>;
        }
        else if (WheelConfigs.ContainsKey(ConfigID)) {
            wheelConfig = WheelConfigs[ConfigID] as Dictionary<string, object>;
        }
        else {
            wheelConfig = null;
        }

        if (wheelConfig != null) {
            Instance.m_curWheelConfig = wheelConfig;

            // A fresh model so wedges and weights from an earlier config are not carried over.
            Instance.m_wheelModel = new WheelModel();

            // "animation", "animationType", "wedges" and "segmentCount" are read through the
            // indexer and throw if absent. Only "flipperType" is optional.
            if (Instance.m_curWheelConfig["animation"] != null)
            {
                Instance.m_wheelModel.InitAnimationData(Instance.m_curWheelConfig["animation"]);
            }

            // An unknown or missing animationType string becomes INVALID_TYPE.
            Instance.m_BigSpinType = GetBigSpinTypeFromString(Instance.m_curWheelConfig["animationType"] as string);

            if (Instance.m_curWheelConfig.ContainsKey("flipperType")) {
                Instance.m_wheelModel.FlipperType = Instance.m_curWheelConfig["flipperType"] as string;
            }

            Instance.m_wheelModel.Wedges = new List<WedgeModel>();

            int segmentCount = 0;

            List<object> objectList = Instance.m_curWheelConfig["wedges"] as List<object>;
            if (objectList != null) {
                int index = 0;
                foreach (object wedgeObj in objectList) {
                    // Non-object entries are skipped and use up no index, so index counts only
                    // valid wedges.
                    if (wedgeObj is Dictionary<string, object>) {
                        WedgeModel wedge = new WedgeModel(wedgeObj as Dictionary<string, object>);
                        // Example: wedges with segment counts 2, 1 and 1 give NumSegments 4.
                        segmentCount += (int)wedge.SegmentCount;
                        Instance.m_wheelModel.TotalWeight += (int)wedge.Weight;
                        wedge.index = index;
                        Instance.m_wheelModel.Wedges.Add(wedge);
                        index++;
                    }
                }
            }

            Instance.m_wheelModel.NumSegments = segmentCount;

            // validate against segment count in JSON
            if (Instance.m_curWheelConfig["segmentCount"] is long && ((long)Instance.m_curWheelConfig["segmentCount"]) != Instance.m_wheelModel.NumSegments) {
                // A mismatch is only logged; NumSegments keeps the count summed from the wedges.
                Debug.LogErrorFormat("ERROR: Config specifies wheel segment count of {0}, actual wheel segment count {1}",
                    Instance.m_curWheelConfig["segmentCount"].ToString(), Instance.m_wheelModel.NumSegments);
            }
        }
        else {
            Debug.LogErrorFormat("DailySpinModel.InitModelFromConfig - ERROR! no configuration found for config key {0}", ConfigID);
        }
    }

    private static BigSpinTypes GetBigSpinTypeFromString(string typeString)
    {
        switch (typeString) {
            case "dailySpin":
                return BigSpinTypes.DAILY_SPIN;
            case "ftueSpin":
                return BigSpinTypes.FTUE_SPIN;
            case "boughtSpin":
                return BigSpinTypes.BOUGHT_SPIN;
            default:
                return BigSpinTypes.INVALID_TYPE;
        }
    }

    /// <summary>
    /// True if a wheel is configured - means init has been called with valid data.
    /// </summary>
    public static bool BigSpinWheelInitialized
    {
        get { return Instance.m_curWheelConfig != null; }
    }

    private WheelModel m_wheelModel;
    public static WheelModel WheelData
    {
        get { return Instance.m_wheelModel; }
    }

    #endregion

    #region Spin result generation

    private BigSpinResult m_spinResult;
    public static BigSpinResult SpinResult
    {
        get
        {
            // Generated once and cached until CurrentSpinComplete clears it. The first read also
            // sets the spin and return amounts as a side effect.
            if (Instance.m_spinResult == null) {
                Instance.m_spinResult = GenerateSpinResult();
            }
            return Instance.m_spinResult;
        }
    }

    private static void ResetSpinResult()
    {
        Instance.m_spinResult = null;
    }

    public static BigSpinResult GenerateSpinResult()
    {
        // Picks a wedge by cumulative weight. Random.Range with ints excludes the max, so the roll
        // is in [0, total-1]. Example: weights 5, 3, 2 give total 10; rolls 0-4 pick wedge 0, 5-7
        // wedge 1, 8-9 wedge 2. InitDataModelFromConfig must have built m_wheelModel first.
        int randomValue = UnityEngine.Random.Range(0, Instance.m_wheelModel.GetTotalWeight());
        int currentTotalWeight = 0;

        WedgeModel selectedWedge = null;

        BigSpinResult result = new BigSpinResult();

        foreach (WedgeModel wedge in Instance.m_wheelModel.Wedges) {
            currentTotalWeight += (int)wedge.Weight;

            // If every weight is zero, nothing matches and result keeps its default fields, so the
            // spin pays the default WinAmount.
            if (randomValue < currentTotalWeight) {
                selectedWedge = wedge;
                result.RespinCount = (int)selectedWedge.RespinAward;
                result.WinAmount = selectedWedge.ChipAward;

                result.WinIndex = selectedWedge.index;
                break;
            }
        }

        // Sets the spin amount before the return amount. Each setter recomputes the total, so
        // TotalWinAmount is only complete after both assignments.
        SpinWinAmount = (int)result.WinAmount;

        // BigSpinType must already be set, normally by InitDataModelFromConfig, or the daily
        // return bonus is not applied.
        if (BigSpinDataModel.BigSpinType == BigSpinTypes.DAILY_SPIN) {
            // Daily submissions don't get the friend award, but they get an additional payout bonus based on how many days they've been away from the game.
            ReturnWinAmount = LevelRewardManager.GetDailyRewardForLevel() * ReturnDays;
        }
        else {
            ReturnWinAmount = 0;
        }

        return result;
    }

    #endregion

    #region Calendar animation data

    private List<Animator> m_calendarAnimations;
    public static List<Animator> CalendarAnims
    {
        get
        {
            if (Instance.m_calendarAnimations == null) {
                Instance.m_calendarAnimations = new List<Animator>();
            }
            return Instance.m_calendarAnimations;
        }
    }

    #endregion
    #region Respin data

    /// <summary>
    /// True when a spin has completed - the spin button will automatically respin when this is false
    /// and the while animation is not playing.
    /// 
    /// It is exposed as a backup to EndwinAnimation trigger being set - there have been strange cases
    /// where that trigger is not being set.
    /// </summary>
    private bool m_bReadyToCollect;
    public static bool ReadyToCollect
    {
        get { return Instance.m_bReadyToCollect; }
        set { Instance.m_bReadyToCollect = value; }
    }

    #endregion

    #region Number flyer logic

    /// <summary>
    /// Call this when the final win collection animation has completed, or after the webcall if the 
    /// completion animation wasn't shown because of flow.
    /// </summary>
    public static void CurrentSpinComplete ()
    {
        ReadyToCollect = false;
        SetTrigger(BigSpinAnimationParameters.AWARD_COLLECTED_TRIGGER);

        switch (BigSpinType) {
            case BigSpinTypes.FTUE_SPIN:
                
                string psBlob = SaveDataKeys.BlobID;
                string psKey = SaveDataKeys.lastRewardKey;
                DateTime utcNow = DateTime.UtcNow;
                // The sortable form ("s", 2026-12-13T22:30:05) reads back in any culture.
                PersistentDataManager.AddBlobData(psBlob, psKey, utcNow.ToString("s"));

                DateTime resetTimeExpireDateTime = DateTime.UtcNow;
                DailySpinWatcher.UpdateCachedTime(resetTimeExpireDateTime.ToString("s"));

                // An FTUE spin clears both flags; the daily path below clears only DoDailySpin.
                BigSpinDataModel.DoDailySpin = false;
                BigSpinDataModel.DoFTUESpin = false;
                break;
            case BigSpinTypes.BOUGHT_SPIN:
                // Removes the entry GetNextBoughtSpin only peeked at, so the spin played must be
                // the front one. Throws if the list is empty.
                Instance.m_lBoughtSpins.RemoveAt(0);
                Instance.SerializeBoughtSpins();
                break;
            case BigSpinTypes.DAILY_SPIN:
            // INVALID_TYPE falls through to the daily path, so an unrecognised type still records
            // a daily reward time.
            default:
                PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s"));
                DailySpinWatcher.UpdateCachedTime(DateTime.UtcNow.ToString("s"));
                DoDailySpin = false;
                break;
        }

        // Credits spin, return and friend amounts together. It reads the amounts before any reset,
        // and this method does not clear them.
        PersistentDataManager.ModifyChipCount(TotalWinAmount);
        AnalyticsHelper.BigSpinReturnBonus(ReturnWinAmount);
        AnalyticsHelper.BigSpinSocialBonus(FriendWinAmount);
        AnalyticsHelper.BigSpinWinningsCollected(Enum.GetName(typeof(BigSpinTypes), BigSpinType), TotalWinAmount);
        // Cleared last so the next read of SpinResult rolls a new result.
        ResetSpinResult();
    }
    #endregion

    #region Dynamic friend list support

    private List<FacebookProfileAnimationContainerMediator> m_FacebookFriendPicMediators;
    private static List<FacebookProfileAnimationContainerMediator> FriendPicMediators
    {
        get
        {
            if (Instance.m_FacebookFriendPicMediators == null) {
                Instance.m_FacebookFriendPicMediators = new List<FacebookProfileAnimationContainerMediator>();
            }
            return Instance.m_FacebookFriendPicMediators;
        }
    }

    public static FacebookProfileAnimationContainerMediator GetFriendPicMediatorForIndex(int index)
    {
        foreach (FacebookProfileAnimationContainerMediator mediator in FriendPicMediators) {
            // Returns the first mediator with a matching index.
            if (index == mediator.Index) {
                return mediator;
            }
        }
        return null;
    }

    public static FacebookProfileAnimationContainerMediator GetActiveFriendPicMediatorForIndex(int index)
    {
        var mediator = GetFriendPicMediatorForIndex(index);

        if (mediator != null && mediator.IsActive) {
            return mediator;
        }
        return null;
    }

    public static FacebookProfileAnimationContainerMediator GetLeftMostActiveFriendPicMediator()
    {
        FacebookProfileAnimationContainerMediator mediator = null;
        foreach (FacebookProfileAnimationContainerMediator testMediator in FriendPicMediators) {
            if (testMediator.IsActive) {
                if (mediator == null) {
                    mediator = testMediator;
                } else {
                    // A smaller x is further left; on ties the first found is kept.
                    if (mediator.gameObject.transform.position.x > testMediator.gameObject.transform.position.x) {
                        mediator = testMediator;
                    }
                }
            }
        }

        return mediator;
    }

    public static void ResetFriendPicMediators()
    {
        foreach (FacebookProfileAnimationContainerMediator mediator in FriendPicMediators) {
            mediator.Reset();
        }
    }

    public static void SetTriggerOnAllFriendPicMediators(string triggerName)
    {
        foreach (FacebookProfileAnimationContainerMediator mediator in FriendPicMediators) {
            mediator.Anim.SetTrigger(triggerName);
        }
    }

    public static void AddFriendPicMediator(FacebookProfileAnimationContainerMediator mediator)
    {
        if (mediator != null) {
            FriendPicMediators.Add(mediator);
        }
    }

    public static void RemoveFriendMediator(FacebookProfileAnimationContainerMediator mediator)
    {
        if (mediator != null) {
            FriendPicMediators.Remove(mediator);
        }
    }


    private GameObject m_friendVanishAnchor;
    public static Vector3 FriendVanishAnchor
    {
        get
        {
            // Unity's null check is also true for a destroyed anchor; either case yields the
            // origin.
            if (Instance.m_friendVanishAnchor == null) {
                return new Vector3(0, 0, 0);
            }
            else {
                Transform anchorTransform = Instance.m_friendVanishAnchor.transform;
                return new Vector3(anchorTransform.position.x, anchorTransform.position.y, anchorTransform.position.z);
            }
        }
    }

    public static void SetFriendVanishAnchor(GameObject anchor)
    {
        Instance.m_friendVanishAnchor = anchor;
    }

    #endregion
}
