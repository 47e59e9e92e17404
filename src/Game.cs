/*
 * Scene-level MonoBehaviour that exposes itself as Game.Instance, makes sure the
 * persistent-objects prefab exists once, and tallies per-session bet statistics from
 * Slot.OnSpinDone. RecordBet also pays chip boosts and grants achievements on each spin. The
 * tallies are reset when the app loses focus or quits, and Update runs PostConfigStartup once on
 * the first frame.
 */
using PRSVault;
using System;
using UnityEngine;
using MiniJSON;

public class Game : MonoBehaviour
{
    public MessageDialog messageDialog;
    private const string rebuyKey = "sc-rebuys";

    private static Game instance;
    public static Game Instance
    {
        get { return instance; }
    }

    [SerializeField]
    private GameObject persistentObjectPrefab;

    private bool _PostConfigStartupOccurred = false;

    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled or destroyed Game stops
        // receiving spins.
        Slot.OnSpinDone += this.RecordBet;
    }

    private void OnDisable()
    {
        Slot.OnSpinDone -= this.RecordBet;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Awake()
    {
        instance = this;

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // Instantiates the prefab only when no PersistentObjects exists, so reloading the scene
        // does not duplicate it.
        if (FindObjectOfType<PersistentObjects> () == null) {
            GameObject.Instantiate (persistentObjectPrefab);
        }
    }

    void Start()
    {
        AdManager.Instance.ShowBannerAds();

    }

    private void PostConfigStartup()
    {
        _PostConfigStartupOccurred = true;
        Debug.Log ("Post Config Startup Initiated...");
    }

    void Update()
    {
        if( !_PostConfigStartupOccurred ){

            Debug.Log( "ending loading screen at: " + Time.time + " seconds" );
            PostConfigStartup();

        }
    }

    private void ScheduleCooldownNotification()
    {
    }

    private void CancelCooldownNotification()
    {
    }

    private void OnApplicationFocus (bool focused)
    {
        if (!focused) {
            SendBetAnalytics();
        } else {
            CancelCooldownNotification();
        }
    }

    private void OnApplicationQuit()
    {
        SendBetAnalytics ();
    }

    /// <summary>
    /// Only resets the counters; nothing is sent here.
    /// </summary>
    private void SendBetAnalytics()
    {
        numberOfSpins = 0;
        totalCreditsBet = 0;
        totalCreditsWon = 0;
    }

    //-------------------------
    //-------BET-ANALYTICS-----
    //-------------------------
    int numberOfSpins;
    int totalCreditsBet;
    int totalCreditsWon;

    /// <summary>
    /// Counters keep growing until SendBetAnalytics resets them. On a win, any extra chips from
    /// SlotBoosts are deposited separately and the first-win achievement is granted. A bet at or
    /// above the current max bet grants the max-bet achievement.
    /// </summary>
    public void RecordBet (int won, int bet)
    {
        //Spins Per Session
        numberOfSpins++;
        //Credits Bet Per Session
        totalCreditsBet += bet;
        //Credits Won Per Session
        totalCreditsWon += bet * won;
        if (won > 0) {
            // a charm's chip boost is paid on top of the win
            int bonus = SlotBoosts.ApplyChipsWonBoost (won);
            if (bonus > 0) SlotCredits.depositCredits (bonus);
            AchievementManager.GrantAchievement (AchievementManager.ACHIEVEMENT.ACH_FIRST);
        }
        if (bet >= Slot.Instance.refs.credits.GetMaxBet ()) {
            AchievementManager.GrantAchievement (AchievementManager.ACHIEVEMENT.ACH_MAXBET);
        }
    }

    private static int GetCurrentTime ()
    {
        // Seconds since the Unix epoch in UTC, truncated to int.
        return ((int)(System.DateTime.UtcNow - new System.DateTime (1970, 1, 1)).TotalSeconds);
    }

    //////////////////////////////////////////////////
    // IAP Stuff
    //////////////////////////////////////////////////
    private const string IAPBundle = "com.example.casino";
}
