/*
 * Boots the lobby scene through a state machine polled each frame, then builds its button grid
 * from a downloaded config and asset bundle. Start sets the static state to STARTING. Update then
 * requests the version config and either shows an update dialog or moves on to GetConfigs. It
 * waits for both the lobby config and BundleDefinitionManager, downloads the lobby bundle through
 * LobbyBundleHelper and waits for its "LobbyButtons" asset. Finally it lays out a section and
 * starts music and banner ads. Network callbacks only store results or change state, and Update
 * acts on them on a later frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utils;
using MiniJSON;
using CallaZa;
using Casino_BlackJack;

/*
 * The Central Routing Hub for our new modular lobby system.
 * Handles Loading and interaction with the lobby bundle, 
 * Maintains Sense of State for the Lobby
 * 
 */


public class Lobby : MonoBehaviour
{
    /// <summary>
    /// LobbyButton loads this name and compares it with Application.loadedLevelName, while
    /// LobbyCameraManager compares against the same text written as a literal, so the two must
    /// change together.
    /// </summary>
    public static string SCENE_NAME = "lobby_scene";

    /// <summary>
    /// Static, so it survives scene loads; it stays NONE, which Update ignores, until Start sets it
    /// to STARTING.
    /// </summary>
    public static LobbyState state = LobbyState.NONE;
    /// <summary>
    /// Listed in the order of the normal path. DOWNLOADING_LOBBY has no case in Update and only
    /// OnLobbyBundle moves it on. WAITING_FOR_SAVE becomes LOADING_LOBBY on its next frame.
    /// </summary>
    public enum LobbyState
    {
        NONE,
        STARTING,
        WAITING_FOR_VERSION,
        WAITING_FOR_CONFIG,
        WAITING_FOR_SAVE,
        DOWNLOADING_LOBBY,
        LOADING_LOBBY,
        WAITING_FOR_SPIN,
        DONE
    }

    /// <summary>
    /// Default prefab for each item type; an entry's prefabName replaces these with a prefab loaded
    /// from the lobby bundle.
    /// </summary>
    [SerializeField] private GameObject slotButtonPrefab;
    [SerializeField] private GameObject specialButtonPrefab;
    [SerializeField] private GameObject sceneButtonPrefab;
    [SerializeField] private GameObject blankButtonPrefab;
    [SerializeField] private GameObject awardButtonPrefab;

    [SerializeField] private LoadingScreen loadingScreen;
    [SerializeField] private tk2dUIProgressBar progressBar;

    [SerializeField] private GameObject persistentDataManagerPrefab;
    [SerializeField] private GameObject persistentObjectPrefab;
    [SerializeField] private DragPage LobbyContainer;
    [SerializeField] private DragPage LockedLobbyContainer;
    [SerializeField] private GameObject LobbyCameraPrefab;
    [SerializeField] private GameObject Curtains;

    /// <summary>
    /// Keys passed to SecureConfigHelper for the lobby layout and the version config.
    /// </summary>
    private const string lobbyKey = "sc-lobby";
    private const string VersionKey = "sc-version";

    /// <summary>
    /// Parsed once with the invariant culture, so "1.25" reads as 1.25 in every locale. Versions
    /// compare as decimal numbers, so "1.10" (1.1) counts as lower than "1.9".
    /// </summary>
    private static double currentVersion = Convert.ToDouble(CurrentBundleVersion.version, System.Globalization.CultureInfo.InvariantCulture);
    /// <summary>
    /// -1 means the version config has not arrived; WAITING_FOR_VERSION waits until
    /// DeserializeVersionConfig stores a value of zero or more.
    /// </summary>
    private double minVersion = -1;
    private double latestVersion = -1;

    private string updateURL;
    /// <summary>
    /// Set once a version dialog opens, so Update, which runs every frame while waiting, opens it
    /// only once. It also stops the no-update branch from calling GetConfigs after a dialog.
    /// </summary>
    private bool updateShown = false;

    // true when this scene is ready to use
    private bool _ready;
    public bool UpdateAvailable
    {
        get
        {
            // While latestVersion is still -1 this is false for any nonnegative current version.
            return currentVersion < latestVersion;
        }
    }

    public bool UpdateForced
    {
        get
        {
            return currentVersion < minVersion;
        }
    }

    public bool Ready
    {
        get
        {
            // Becomes true when the first section is built in LOADING_LOBBY, before the big spin
            // wait and DONE.
            return _ready;
        }
    }

    // Used to store the current config file
    public class LobbyConfig
    {
        /// <summary>
        /// Maps each section name to its items in config order; OpenLobbySection reads
        /// "lobbylayout" unless told otherwise.
        /// </summary>
        public Dictionary<string, List<LobbyItem>> sections { get; set; }
    }

    // A Generalized Lobby Item
    public class LobbyItem
    {
        public enum ItemType { SLOT, SPECIAL, SCENE, AWARD, BLANK }

        public ItemType type { get; set; }

        public string icon;
        public int Width
        {
            get { return _width; }
            // Clamp with the value as its own upper bound only raises values below 1: 0 or -3
            // becomes 1, while 5 stays 5.
            set { _width = Mathf.Clamp(value, 1, value); }
        }
        public int Height
        {
            get { return _height; }
            // A page holds two cells, so height is kept between 1 and 2: 3 becomes 2 and 0 becomes
            // 1.
            set { _height = Mathf.Clamp(value, 1, 2); }
        }

        private bool _featured;

        private long m_dAwardAmount;

        private int _width = 1;
        private int _height = 1;
        private string m_sAwardType = string.Empty;
        /// <summary>
        /// Kept when the config gives no awardReset parsed as an integer.
        /// </summary>
        private long m_lAwardReset = 600;

        public string description { get; set; }
        public string url { get; set; }
        public string location { get; set; }
        public string sceneName { get; set; }
        public string prefabName { get; set; }
        public int variant { get; set; }

        public bool featured { get { return _featured; } set { _featured = value; } }
        public bool leftNew { get; set; }
        public bool rightNew { get; set; }
        public bool topNew { get; set; }

        public string awardType
        {
            get { return m_sAwardType; }
            set { m_sAwardType = value; }
        }

        public long awardAmount
        {
            get { return m_dAwardAmount; }
            set { m_dAwardAmount = value; }
        }

        // show award button every X seconds
        public long awardReset
        {
            get { return m_lAwardReset; }
            set { m_lAwardReset = value; }
        }

    }

    // the lobby config
    // Note this is deliberately separate from the version config - These can change separately!
    private LobbyConfig lobbyConfig;

    // used to track loading the assets for the various grid items
    private AssetBundleRequest bundleReq;
    /// <summary>
    /// Kept so InstantiateButton can load custom prefabs by name; bundleReq loads the
    /// "LobbyButtons" asset from this same bundle.
    /// </summary>
    private AssetBundle lobbyBundle;

    void Awake()
    {
        DebugTimingTracker.AddTime("Lobby.Awake()");

        // Each shared object is created only if none exists yet, so coming back to this scene does
        // not duplicate them.
        if (LobbyCameraManager.Instance == null && LobbyCameraPrefab != null)
        {
            Instantiate(LobbyCameraPrefab);
        }

        if (PersistentDataManager.Instance == null && persistentDataManagerPrefab != null)
        {
            Instantiate(persistentDataManagerPrefab);
        }

        if (FindObjectOfType<PersistentObjects>() == null)
        {
            Instantiate(persistentObjectPrefab);
        }

        // Shows the shared loading progress from the first frame; Update keeps copying it
        // afterwards.
        progressBar.Value = LoadingProgressBarData.GetProgress();
    }

    private void Start()
    {
        // The loading screen waits for this many conditions: 1, or 2 while the FTUE state is below
        // JOINT_COMPLETE. The lobby completes one of them when its buttons are built.
        int initialJointCount = 1;

        if (PersistentDataManager.GetFTUEState() < PersistentDataManager.FTUEStates.JOINT_COMPLETE)
        {
            initialJointCount++;
        }

        loadingScreen.Activate(initialJointCount);
        Lobby.state = LobbyState.STARTING;
    }

    void Update()
    {
        progressBar.Value = LoadingProgressBarData.GetProgress();

        switch (state)
        {
            case LobbyState.STARTING:
                // Moving on before the request means it is sent once; staying in STARTING would
                // send it again every frame.
                state = LobbyState.WAITING_FOR_VERSION;
                progressBar.gameObject.SetActive(true);
                SecureConfigHelper.getConfig(VersionKey, DeserializeVersionConfig);
                break;
            case LobbyState.WAITING_FOR_VERSION:
                // minVersion stays -1 until the version config is parsed, so this branch keeps
                // waiting until then.
                if (minVersion >= 0)
                {
                    if (UpdateForced)
                    {
                        if (!updateShown)
                        {
                            Debug.Log("Forced update");
                            updateShown = true;
                            // No callback is passed for a forced update, so nothing in this file
                            // moves the lobby past this state after it.
                            GameObject dlg = DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NEW_VERSION, null, null);
                            VersionUpdateDialog updateDialog = dlg.GetComponent<VersionUpdateDialog>();
                            updateDialog.ForcedUpdate = true;
                            updateDialog.URL = updateURL;
                        }
                    }
                    else if (UpdateAvailable)
                    {
                        if (!updateShown)
                        {
                            Debug.Log("regular update");
                            updateShown = true;
                            // The dialog's callback continues loading with GetConfigs; until it
                            // runs, updateShown keeps every branch here from acting.
                            GameObject dlg = DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NEW_VERSION, null, () => { GetConfigs(); });
                            VersionUpdateDialog updateDialog = dlg.GetComponent<VersionUpdateDialog>();
                            updateDialog.ForcedUpdate = false;
                            updateDialog.URL = updateURL;
                        }
                    }
                    else
                    {
                        if (!updateShown)
                        {
                            // GetConfigs leaves this state, so this runs once.
                            GetConfigs();
                        }
                    }
                }
                break;
            case LobbyState.WAITING_FOR_CONFIG:
                // Both results arrive by callback in either order, and the bundle URL comes from
                // BundleDefinitionManager, so the download waits for both.
                if (BundleDefinitionManager.ready && lobbyConfig != null)
                {
                    Debug.LogFormat("Attempting to download lobby Bundle from {0}", BundleDefinitionManager.LobbyDefinition.URL);
                    state = LobbyState.DOWNLOADING_LOBBY;
                    LobbyBundleHelper.loadAssetBundleAsync(BundleDefinitionManager.LobbyDefinition.URL, BundleDefinitionManager.LobbyDefinition.Version, OnLobbyBundle, OnLobbyProgress);
                }
                break;
            case LobbyState.WAITING_FOR_SAVE:
                state = LobbyState.LOADING_LOBBY;
                break;
            case LobbyState.LOADING_LOBBY:
                // bundleReq is set by OnLobbyBundle. Buttons need the sprite collection inside its
                // asset, so layout waits until that asynchronous load is done.
                if (bundleReq != null && bundleReq.isDone)
                {
                    progressBar.gameObject.SetActive(false);
                    state = LobbyState.WAITING_FOR_SPIN;
                    loadingScreen.ConditionCompleted();
                    OpenLobbySection();
                    _ready = true;
                }
                break;
            case LobbyState.WAITING_FOR_SPIN:
                // Both flags are polled every frame; the load-complete analytics and the banner
                // ads start only when both are true.
                if (BigSpinDataModel.BigSpinIsOff && BigSpinDataModel.SaveDataFetched)
                {
                    state = LobbyState.DONE;
                    MusicPlayer.Instance.PlayMusic();

                    AnalyticsHelper.LogLoadComplete();

                    // Banner ads are enabled only once the FTUE is complete; ShowBannerAds is
                    // called either way.
                    if (PersistentDataManager.GetFTUEState() == PersistentDataManager.FTUEStates.FTUE_COMPLETE)
                    {
                        AdManager.Instance.BannerAdsEnabled = true;
                    }
                    else
                    {
                        AdManager.Instance.BannerAdsEnabled = false;
                    }

                    AdManager.Instance.ShowBannerAds();
                }
                break;
            case LobbyState.DONE:
                break;
            case LobbyState.NONE:
                break;
        }

    }

    private void GetConfigs()
    {
        // A config kept from an earlier try is not fetched again, so a retry after configFail asks
        // only for the lobby config if it is missing. BundleDefinitionManager.Init runs on every
        // call.
        if (lobbyConfig == null)
        {
            SecureConfigHelper.getConfig(lobbyKey, DeserializeLobbyConfig);
        }
        // Only a not-ready result is handled here; success is noticed by polling
        // BundleDefinitionManager.ready in WAITING_FOR_CONFIG.
        BundleDefinitionManager.Init(delegate()
        {
            if (!BundleDefinitionManager.ready)
            {
                configFail();
            }
        });
        state = LobbyState.WAITING_FOR_CONFIG;
    }

    // Called when one or more configs fail to load
    private void configFail()
    {
        Debug.LogError("Failed to get lobby config");
        // Dismissing the error asks for the configs again.
        DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, null, delegate () { GetConfigs(); });
    }

    // Opens a section of the lobby
    public void OpenLobbySection(string section = "lobbylayout")
    {
        Debug.LogFormat("Opening lobby section {0}", section);

        // Both error cases return before the containers are reset, so the buttons already shown
        // stay in place.
        if (lobbyConfig == null)
        {
            Debug.LogError("CreateButtons: Lobby config is null");
            return;
        }

        if (!lobbyConfig.sections.ContainsKey(section))
        {
            Debug.LogErrorFormat("CreateButtons: Lobby config does not contain section: {0}", section);
            return;
        }

        DragPage container = LobbyContainer;

        // The default layout goes into the locked container with the curtains shown; any other
        // section uses the normal container with them hidden.
        if (section == "lobbylayout")
        {
            Curtains.SetActive(true);
            container = LockedLobbyContainer;
        }
        else
        {
            Curtains.SetActive(false);
        }

        LobbyContainer.Reset();
        LockedLobbyContainer.Reset();

        // Works on a copy because the loop inserts null placeholders; the stored config keeps its
        // original items.
        List<LobbyItem> config = new List<LobbyItem>(lobbyConfig.sections[section]);

        for (int position = 0; position < config.Count; position++)
        {
            LobbyItem entry = config[position];
            // Each page holds two cells: positions 0 and 1 go to page 0, positions 2 and 3 to page
            // 1. position / 2 is already integer division.
            GameObject page = container.GetPage(Mathf.FloorToInt(position / 2));

            // Nulls are the placeholders inserted below for cells covered by a larger item, and
            // each gets a blank filler. The loop reads config.Count on every pass, so inserted
            // placeholders are visited too.
            if (entry == null)
            {
                CreateBlankButton(page);
                continue;
            }    

            // Reserves the cells a Width by Height item covers. Column w starts at position + 2*w,
            // and the item's own cell (w 0, h 0) is skipped. At position 0 with Width 2 and Height
            // 2, nulls go in at 1, 2 and 3, which pushes the next item to position 4, the first
            // cell of page 2.
            for (int width = 0; width < entry.Width; width++)
            {
                int offset = position + (2 * width);
                int heightStart = 0;
                if (width == 0)
                {
                    heightStart = 1;
                }

                for (int height = heightStart; height < entry.Height; height++)
                {
                    // Padding stops at the end of the list, so a large item among the last entries
                    // gets fewer placeholders and no trailing blanks.
                    if (offset + height >= config.Count)
                    {
                        break;
                    }

                    config.Insert(offset + height, null);
                }
            }
        
            GameObject btn = null;
            // BLANK has no case, so such an item creates no button. A prefab missing from the
            // bundle also leaves btn null and its cell empty.
            switch (entry.type)
            {
                case LobbyItem.ItemType.SLOT:
                    btn = CreateSlotButton(entry, page);
                    break;
                case LobbyItem.ItemType.SPECIAL:
                    btn = CreateSpecialButton(entry, page);
                    break;
                case LobbyItem.ItemType.SCENE:
                    btn = CreateSceneButton(entry, page);
                    break;
                case LobbyItem.ItemType.AWARD:
                    btn = CreateAwardButton(entry, page);
                    break;
            }             

            if (btn != null)
            {
                LobbyGridButton gridBtn = btn.GetComponent<LobbyGridButton>();
                if (gridBtn != null)
                {
                    gridBtn.parentPage = container;
                }
            }
        }
        
        AnalyticsHelper.LogLobbySectionOpened(section);
    }

    // creates an award button
    private GameObject CreateAwardButton(LobbyItem entry, GameObject page)
    {
        GameObject btn = InstantiateButton(entry, awardButtonPrefab);

        if (btn == null)
        {
            return null;
        }

        AwardButton awardBtn = btn.GetComponent<AwardButton>();
        awardBtn.lobby = this;
        awardBtn.Init(entry);

        // Passing false keeps the prefab's local position, rotation and scale under the page
        // instead of its world placement.
        btn.transform.SetParent(page.transform, false);
        return btn;
    }

    // creates a special button 
    private GameObject CreateSpecialButton(LobbyItem entry, GameObject page)
    {
        GameObject btn = InstantiateButton(entry, specialButtonPrefab);

        if (btn == null)
        {
            return null;
        }

        SpecialLobbyButton specBtn = btn.GetComponent<SpecialLobbyButton>();

        specBtn.lobby = this;
        specBtn.gamelocation = entry.location;
        specBtn.url = entry.url;

        btn.transform.SetParent(page.transform, false);
        return btn;
    }
    
    // creates a slot button
    private GameObject CreateSlotButton(LobbyItem entry, GameObject page)
    {
        GameObject btn = InstantiateButton(entry, slotButtonPrefab);

        if (btn == null)
        {
            return null;
        }

        LoadSlotButton slotBtn = btn.GetComponent<LoadSlotButton>();

        slotBtn.lobby = this;
        slotBtn.slotSceneName = entry.sceneName;
        // The slot definition is looked up by the entry's scene name; the log below prints both
        // values.
        slotBtn.slotdef = BundleDefinitionManager.getSlotDefinition(entry.sceneName);

        slotBtn.Featured = entry.featured;
        slotBtn.LeftNew = entry.leftNew;
        slotBtn.RightNew = entry.rightNew;
        slotBtn.TopNew = entry.topNew;
        slotBtn.variant = entry.variant;


        Debug.LogFormat("Lobby.CreateSlotButton:\nSlotSceneName: {0}\nSlotDef: {1}", slotBtn.slotSceneName, slotBtn.slotdef);

        btn.transform.SetParent(page.transform, false);
        return btn;
    }

    // Creates a Filler Button
    private GameObject CreateBlankButton(GameObject page)
    {
        // Blank cells always use the serialized prefab and never go through InstantiateButton, so
        // they get no thumbnail.
        GameObject btn = Instantiate(blankButtonPrefab);
        btn.transform.SetParent(page.transform, false);
        return btn;
    }
    
    // creates a button that links to a scene       
    private GameObject CreateSceneButton(LobbyItem entry, GameObject page)
    {
        GameObject btn = null;

        btn = InstantiateButton(entry, sceneButtonPrefab);

        if (btn == null)
        {
            return null;
        }

        SceneLobbyButton sceneBtn = btn.GetComponent<SceneLobbyButton>();

        // An invalid scene name is only logged; the button is still placed and keeps whatever
        // sceneName its prefab holds.
        if (SceneList.IsSceneValid(entry.sceneName))
        {
            sceneBtn.sceneName = entry.sceneName;
        }
        else
        {
            Debug.LogErrorFormat("SceneButton: Invalid scene: {0}", entry.sceneName);
        }

        sceneBtn.lobby = this;
        sceneBtn.Featured = entry.featured;
        sceneBtn.LeftNew = entry.leftNew;
        sceneBtn.RightNew = entry.rightNew;
        sceneBtn.variant = entry.variant;

        btn.transform.SetParent(page.transform, false);
        return btn;
    }

    // Instantiate a pre-made button, or a custom button
    // And attaches the image from the lobby bundle (if specified)
    private GameObject InstantiateButton(LobbyItem entry, GameObject prefab)
    {
        GameObject btn = null;

        // A prefabName in the entry overrides the default prefab and is loaded from the lobby
        // bundle. If it is missing, null is returned and that cell stays empty, with no blank
        // filler.
        if (entry.prefabName != null)
        {
            GameObject prefabCtrl = lobbyBundle.LoadAsset(entry.prefabName) as GameObject;

            if (prefabCtrl != null)
            {
                btn = Instantiate(prefabCtrl);
            }
            else
            {
                Debug.LogErrorFormat("Prefab {0} missing from lobby bundle", entry.prefabName);
                return null;
            }
        }
        else
        {
            btn = Instantiate(prefab);
        }


        #region Set thumbnail from bundle

        if (btn != null)
        {
            GameObject bundlePrefab = null;

            tk2dSprite sprite = btn.GetComponent<tk2dSprite>();

            // Only buttons with a tk2dSprite on their root get a thumbnail. The collection comes
            // from the "LobbyButtons" asset, which LOADING_LOBBY waited for before any button is
            // made.
            if (sprite != null)
            {
                bundlePrefab = bundleReq.asset as GameObject;

                tk2dSpriteCollectionData spriteCol = bundlePrefab.GetComponent<tk2dSpriteCollectionData>();
                // -1 is returned when the icon name is not in the collection; the sprite then
                // falls back to a placeholder name looked up in its current collection.
                int thumbnailId = spriteCol.GetSpriteIdByName(entry.icon, -1);

                if (thumbnailId != -1)
                {
                    sprite.SetSprite(spriteCol, thumbnailId);
                }
                else
                {
                    sprite.SetSprite("thumb_slots_coming_00");
                }
            }
        }

        #endregion

        return btn;
    }

    void OnLobbyProgress(float value)
    {
        // Update copies the shared progress into the bar each frame, so this only stores the
        // value.
        LoadingProgressBarData.LobbyBundleProgress = value;
    }

    /// <summary>
    /// Shows the network error only once, because LobbyBundleHelper retries a failed download and
    /// calls OnLobbyBundle again after each failure.
    /// </summary>
    private bool m_bNetworkErrorShown;
    void OnLobbyBundle(AssetBundle bundle)
    {
        if (bundle == null)
        {
            if (!m_bNetworkErrorShown)
            {
                Debug.LogError("Failed to get lobby bundle");
                PersistentDataManager.DisplayNetworkError();
                m_bNetworkErrorShown = true;
            }
            return;
        }

        LoadingProgressBarData.LobbyBundleProgress = 1f;

        // WAITING_FOR_SAVE turns into LOADING_LOBBY on the next frame, which then waits for this
        // asset request.
        state = LobbyState.WAITING_FOR_SAVE;
        bundleReq = bundle.LoadAssetAsync("LobbyButtons");
        lobbyBundle = bundle;
    }


    // take in the configurations and ready the lobby
    void DeserializeVersionConfig(string JSON)
    {
        // The error dialog's callback sets STARTING, so Update requests the version config again;
        // minVersion stays -1 meanwhile.
        if (JSON == null)
        {
            Debug.LogError("Failed to get lobby JSON");
            DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, null, delegate () { state = LobbyState.STARTING; });
            return;
        }
        var jsonObj = Json.Deserialize(JSON) as Dictionary<String, object>;
        minVersion = Convert.ToDouble(jsonObj["gp_minappversion"] as string, System.Globalization.CultureInfo.InvariantCulture);
        latestVersion = Convert.ToDouble(jsonObj["gp_appversion"] as string, System.Globalization.CultureInfo.InvariantCulture);
        // Handed to the update dialog in either update branch.
        updateURL = jsonObj["gp_updateurl"] as string;
    }

    bool GetBoolFromDict(Dictionary<string, object> itemDict, string key, bool defaultValue)
    {
        // Present values are cast straight to bool, the type MiniJSON produces for JSON true and
        // false.
        if (itemDict.ContainsKey(key))
        {
            return (bool)itemDict.GetValue(key, null);
        }

        return defaultValue;
    }

    void DeserializeLobbyConfig(string JSON)
    {
        // configFail's dialog repeats GetConfigs, and lobbyConfig stays null, so the lobby config
        // is requested again.
        if (JSON == null)
        {
            configFail();
            return;
        }

        var jsonObj = Json.Deserialize(JSON) as Dictionary<String, object>;

        LobbyConfig config = new LobbyConfig();
        config.sections = new Dictionary<string, List<LobbyItem>>();
        // Each top-level key becomes a section; its value is expected to be a list of item
        // objects.
        foreach (KeyValuePair<string, object> section in jsonObj)
        {
            // get the items list
            List<object> items = section.Value as List<object>;
            List<LobbyItem> lobbyItems = new List<LobbyItem>();

            foreach (object curItem in items)
            {
                bool itemValid = true;
                Dictionary<string, object> itemDict = curItem as Dictionary<string, object>;

                LobbyItem item = new LobbyItem();

                // icon 
                item.icon = itemDict["icon"] as string;

                string itemType = itemDict["type"] as string;

                // Width and height are read as strings. A non-string value becomes null and
                // converts to 0, which the setters raise to 1, while "3" gives width 3 and height
                // 2.
                if (itemDict.ContainsKey("width"))
                {
                    item.Width = Convert.ToInt32(itemDict["width"] as string);
                }

                if (itemDict.ContainsKey("height"))
                {
                    item.Height = Convert.ToInt32(itemDict["height"] as string);
                }

                if (itemDict.ContainsKey("prefabname"))
                {
                    item.prefabName = itemDict["prefabname"] as string;
                }

                switch (itemType)
                {


                    case "slot":
                        item.type = LobbyItem.ItemType.SLOT;
                        item.description = itemDict.GetValue("description", null) as string;
                        item.sceneName = itemDict.GetValue("scenename", null) as string;
                        item.featured = GetBoolFromDict(itemDict, "featured", false);
                        item.leftNew = GetBoolFromDict(itemDict, "leftNew", false);
                        item.rightNew = GetBoolFromDict(itemDict, "rightNew", false);
                        item.topNew = GetBoolFromDict(itemDict, "topNew", false);
                        // The (object)0 default is not a string, so a missing variant also
                        // converts from null to 0.
                        item.variant = Convert.ToInt32(itemDict.GetValue("variant", (object)0) as string);

                        break;
                    case "special":

                        item.type = LobbyItem.ItemType.SPECIAL;

                        item.location = itemDict.GetValue("gamelocation", null) as string;

                        object urlObj;
                        if (itemDict.TryGetValue("gp_url", out urlObj))
                        {
                            item.url = urlObj as string;
                        }
                        break;
                    case "scene":
                        item.type = LobbyItem.ItemType.SCENE;
                        item.sceneName = itemDict.GetValue("scenename", null) as string;
                        item.featured = GetBoolFromDict(itemDict, "featured", false);
                        item.leftNew = GetBoolFromDict(itemDict, "leftNew", false);
                        item.rightNew = GetBoolFromDict(itemDict, "rightNew", false);
                        // A missing variant converts from null to 0, the same as for slots.
                        item.variant = Convert.ToInt32(itemDict.GetValue("variant", null) as string);

                        break;
                    case "award":
                        item.type = LobbyItem.ItemType.AWARD;

                        item.awardType = itemDict.GetValue("awardType", null) as string;

                        // Amount and reset are taken only when MiniJSON parsed them as integers
                        // (long); otherwise the defaults of 0 and 600 stay.
                        if (itemDict.ContainsKey("awardAmount") && itemDict["awardAmount"] is long)
                        {
                            item.awardAmount = (long)itemDict["awardAmount"];
                        }

                        if (itemDict.ContainsKey("awardReset") && itemDict["awardReset"] is long)
                        {
                            item.awardReset = (long)itemDict["awardReset"];
                        }

                        break;
                    default:
                        Debug.LogErrorFormat("DeserializeLobbyConfig: Encountered unknown item type: {0}", itemType);
                        // Unknown items are dropped, so the items after them each move up one cell
                        // in the layout.
                        itemValid = false;
                        break;
                }

                if (itemValid)
                {
                    lobbyItems.Add(item);
                }
            }

            config.sections.Add(section.Key, lobbyItems);
        }
        // Assigned only after every section is parsed, so WAITING_FOR_CONFIG never sees a partial
        // config.
        lobbyConfig = config;
    }
}
