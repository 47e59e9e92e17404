/*
 * Holds the charm catalogue and the equipped charm as static state shared by the whole game. On
 * Start it creates CharmOwnershipSync, which begins fetching saved ownership, and requests the
 * charm config. DeserializeCharmData fills CharmList and sets ConfigComplete, or schedules another
 * request five seconds later if the config came back null. Update waits until both the config and
 * the saved data are in, then applies the saved data once. Activating a charm hands its boost to
 * BoostManager, and OnBoostExpire clears the equipped charm when that boost ends; pause and quit
 * write ownership back to the server.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Timers;
using Utils;

/// <summary>
/// Singleton that keeps track of all information related to the charms system
/// </summary>
public class CharmManager : MonoBehaviour
{
    /// <summary>
    /// One-shot timer that requests the config again after a null response; it is stopped and
    /// disposed before each new request and on quit.
    /// </summary>
    static private Timer _ConfigRefetchTimer;

    #region System Vars
    /// <summary>
    /// Set once a config has been parsed; both Update and CharmOwnershipSync wait on it before
    /// applying saved ownership.
    /// </summary>
    static public bool ConfigComplete;
    /// <summary>
    /// Current time recorded when the app goes to the background; on resume it is used to shift the
    /// equipped boost's activation time.
    /// </summary>
    static private int _pauseTime = 0;
	static private CharmOwnershipSync _CharmOwnershipSync;
	/// <summary>
	/// Keeps saved ownership data from being applied more than once.
	/// </summary>
	static private bool _bCharmOwnershipDataAcquired;

    #endregion system vars

    #region Public Variables

    /// <summary>
    /// A list of all charms keyed by Charm.Name
    /// </summary>
	static public Dictionary<string, Charm> CharmList;

    #endregion

    #region events
    /// <summary>
    /// Raised by CharmEffectProcExp with the amount it is given.
    /// </summary>
    static public event Action<int> OnCharmEffectExp;
    /// <summary>
    /// Raised by CharmEffectProcChips with the amount it is given.
    /// </summary>
    static public event Action<int> OnCharmEffectChips;
    /// <summary>
    /// Raised with the new charm when one is activated, and with null when the equipped charm's
    /// boost expires.
    /// </summary>
    static public event Action<Charm> OnCharmChanged;
    /// <summary>
    /// Raised each time a charm is marked owned, including a charm that was already owned.
    /// </summary>
    static public event Action<Charm> OnCharmAdded;

    #endregion events

    #region Public Properties
    /// <summary>
    /// The charm that is currently equipped
    /// </summary>
    static public Charm EquippedCharm {
        get { return _EquippedCharm; }
        private set { _EquippedCharm = value; }
    }
    /// <summary>
    /// The name of the charm that is currently equipped
    /// </summary>
    static private string EquippedCharmName {
        get {
            if(EquippedCharm == null) {
                return null;
            }
            return EquippedCharm.Name;
        }
    }

    /// <summary>
    /// The charm that is currently equipped
    /// </summary>
    static private Charm _EquippedCharm;

    #endregion Public Properties  
	
    #region Public Methods

    /// <summary>
    /// Returns null when the list is missing or does not contain the name; ErrorCheck logs the
    /// reason.
    /// </summary>
    static public Charm GetCharm(string charm) {
        if (ErrorCheck(charm)) {
            return null;
        }
        return CharmList[charm];
    }

    /// <summary>
    /// Whether or not the player has access to the specified charm
    /// </summary>
    static public bool IsCharmOwned(string charm) {
        if(ErrorCheck(charm)) {
            return false;
        }

        bool bCharmOwned = CharmList[charm].Owned;
        // An unowned charm that LevelRewardManager says should be unlocked is granted here, so
        // checking ownership can also change it and raise OnCharmAdded.
        if (!bCharmOwned && LevelRewardManager.GetCharmShouldBeUnlocked(charm)) {
            AddCharmToInventory(charm);
            bCharmOwned = CharmList[charm].Owned;
        }

        return bCharmOwned;
    }

    /// <summary>
    /// Immediately puts the given charm in a usable state
    /// </summary>
    static public void AddCharmToInventory(string charm) {
        if (ErrorCheck(charm)) {
            return;
        }
        Debug.LogFormat("CharmManager: Adding charm {0} to inventory", charm);
        CharmList[charm].Owned = true;
        if (OnCharmAdded != null) {
            OnCharmAdded(CharmList[charm]);
        }
    }

    /// <summary>
    /// Activates the given charm and applies its boost
    /// </summary>
    static public void ActivateCharm(string charm, int pauseTime = -1) {
        if(ErrorCheck(charm)) {
            return;
        }
        if (EquippedCharm != null && charm == EquippedCharm.Name && EquippedCharm.CharmBonus.IsExpired()) {
            return;
        }
        Charm targetCharm = CharmList[charm];
        
        // The ownership check can itself grant a level-unlocked charm before it is activated.
        if (!IsCharmOwned(charm)) {
            Debug.LogErrorFormat("CharmManager: Attempted to use unowned Charm '{0}'", charm);
            return;
        }
        // A charm whose boost is still running passes this check; only an expired boost with
        // cooldown left is refused. Example: with TimeBetweenUses at 100 and a boost that ended 30
        // seconds ago, SecondsUntilReady is 70, so the method returns.
        if (targetCharm.CharmBonus.IsExpired() && !targetCharm.IsReady()) {
            Debug.LogFormat("Charm '{0}' not ready, {1} seconds until ready", charm, targetCharm.SecondsUntilReady());
            return;
        }
        AnalyticsHelper.LogCharmActivated(charm);
        Debug.LogFormat("CharmManager: Equipping charm {0}", charm);
        EquippedCharm = targetCharm;
        BoostManager.AddBoost(targetCharm.CharmBonus);
        if (OnCharmChanged != null) {
            OnCharmChanged(EquippedCharm);
        }
    }

    /// <summary>
    /// Whether any owned charm is ready to be equipped
    /// </summary>
    static public bool IsCharmAvailableToEquip() {
        // The list is null only before Start has created it.
        if (CharmList == null) {
            return false;
        }

        // Stops at the first owned charm whose cooldown has elapsed.
        foreach (var charmInfo in CharmList) {
            if (charmInfo.Value.Owned && charmInfo.Value.IsReady()) {
                return true;
            }
        }
        return false;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Returns true when a lookup must be skipped: either the list is missing or it lacks the name.
    /// In the second case the log also lists every key and charm. A null name is not treated as an
    /// error here.
    /// </summary>
    static private bool ErrorCheck(string charm) {
        if (CharmList == null) {
            Debug.LogError("CharmManager: charmlist is null");
            return true;
        }
        if (charm != null && !CharmList.ContainsKey(charm)) {
            string chaken = string.Empty;
            foreach (var c in CharmList) {
                chaken += string.Format("\n{0} : {1}", c.Key, c.Value);
            }

            Debug.LogErrorFormat("CharmManager: Charm '{0}' not found{1}", charm, chaken);
            return true;
        }
        return false;
    }

    private void OnBoostExpire(Boost boost) {
        // Only the equipped charm's own boost instance clears the selection; other expiring boosts
        // are ignored.
        if (EquippedCharm != null && boost == EquippedCharm.CharmBonus) {
            EquippedCharm = null;
            if (OnCharmChanged != null) {
                OnCharmChanged(EquippedCharm);
            }
        }
    }

    private void Start() {

	    // Created first so that its server fetch runs while the config is still loading.
	    _CharmOwnershipSync = new CharmOwnershipSync();

        // Created empty before loading, so lookups made while waiting see an empty list rather
        // than null.
        CharmList = new Dictionary<string, Charm>();
        LoadCharms(null, null);
        BoostManager.OnBoostExpire += OnBoostExpire;
    }

    private void Update() {
	    // Charm names can only be matched once the config is parsed, so both the config and the
	    // server blob must be in before saved data is applied.
	    if(!_bCharmOwnershipDataAcquired && ConfigComplete && _CharmOwnershipSync.Initialized)
	    {
		    _CharmOwnershipSync.InitCharmManagerWithSavedCharmData();
		    _bCharmOwnershipDataAcquired = true;
	    }
    }

    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) { //OnApplicationPause is kind of reversed from how you think it should work
            _pauseTime = GameObjectExtensions.GetCurrentTime(null);
            if (_CharmOwnershipSync != null) {
                _CharmOwnershipSync.SaveCharmData();
            }
        }
        else {
            if (_EquippedCharm != null) {
                // Pushes the activation time forward by the time spent away, so the boost does not
                // run down while the app is paused. Example: paused at 1000 and resumed at 1060
                // adds 60.
                _EquippedCharm.CharmBonus.ActivationTime += GameObjectExtensions.GetCurrentTime(null) - _pauseTime;
            }
        }
    }
    
    void OnApplicationQuit() {
        // No null check here, so this relies on Start having already created the sync object.
        _CharmOwnershipSync.SaveCharmData();
        if(_ConfigRefetchTimer != null) {
            _ConfigRefetchTimer.Stop();
            _ConfigRefetchTimer.Dispose();
            _ConfigRefetchTimer = null;
        }
    }

    private void LoadCharms(object source, ElapsedEventArgs e) {
        // Runs both as the first load and as the retry timer's Elapsed handler, and clears any
        // pending timer so that at most one exists.
        if(_ConfigRefetchTimer != null) {
            _ConfigRefetchTimer.Stop();
            _ConfigRefetchTimer.Dispose();
            _ConfigRefetchTimer = null;
        }
        // The response arrives later in DeserializeCharmData.
        SecureConfigHelper.getConfig( "sc-charmconfig", DeserializeCharmData );
    }

    static public void CharmEffectProcExp(int amount) {
        if (OnCharmEffectExp != null) {
            OnCharmEffectExp(amount);
        }
    }

    static public void CharmEffectProcChips(int amount) {
        if (OnCharmEffectChips != null) {
            OnCharmEffectChips(amount);
        }
    }
    
    private void DeserializeCharmData(string config) {
        // A null config means the fetch failed: the config is marked incomplete and a single-shot
        // timer retries after 5000 ms. Its Elapsed handler runs on a thread-pool thread.
        if(config == null) {
            ConfigComplete = false;
            _ConfigRefetchTimer = new Timer(5000);
            _ConfigRefetchTimer.AutoReset = false;
            _ConfigRefetchTimer.Elapsed += LoadCharms;
            _ConfigRefetchTimer.Start();
            return;
        }
        Debug.LogFormat("ChamManager.DeserializeCharmData:\n{0}", config );

        // Entries already in the list are kept; a later config only adds charms whose names are
        // new.
        if (CharmList == null) {
            CharmList = new Dictionary<string, Charm>();
        }

        //Deserialize all the charms!
        List<object> charms = (Json.Deserialize(config) as Dictionary<string, object>)["charmList"] as List<object>;
        // Entries without a string charmName, or with a name already in the list, are skipped
        // without a log.
        foreach (object charmObj in charms) {
            Dictionary<string, object> charmInfo = charmObj as Dictionary<string, object>;
            if (charmInfo != null && charmInfo["charmName"] is string && !CharmList.ContainsKey(charmInfo["charmName"] as string) && charmInfo["charmName"] is string) {
                Charm charm = new Charm(charmInfo["charmName"] as string);
                Debug.LogFormat("Charmloading found charm {0}", charm.Name);
                // The boost value is cast to an object map; a value of any other type reaches
                // ConfigBoost as null.
                charm.CharmBonus.ConfigBoost(charmInfo["boost"] as Dictionary<string, object>);
                // A non-string displayName becomes null through the cast and is then replaced with
                // an empty string.
                charm.DisplayName = charmInfo.GetValue("displayName", "Default Value") as string;
                if(charm.DisplayName == null) {
                    charm.DisplayName = string.Empty;
                }
                // Optional fields override the Charm constructor defaults only when they are
                // present with the expected type.
                if (charmInfo.GetValue("charmIcon") is string) {
                    charm.Image = (string)charmInfo["charmIcon"];
                }
                if (charmInfo.GetValue("charmDescription") is string) {
                    charm.EffectDescription = (string)charmInfo["charmDescription"];
                }
                // MiniJSON returns whole numbers as long, so the value is unboxed as long before
                // it is narrowed to int.
                if (charmInfo.GetValue("timeBetweenUses") is long) {
                    charm.TimeBetweenUses = (int)(long)charmInfo["timeBetweenUses"];
                }

                CharmList.Add(charm.Name, charm);
            }
		}
        // Set even when no new charm was added, which lets Update go on to apply saved ownership.
        ConfigComplete = true;
    }

    #endregion Private Methods
}
