/*
 * Shows a jackpot display, plays its sound, awards experience and grants an achievement when a win
 * is large relative to the total bet. The three serialized arrays are parallel and indexed by
 * jackpot level; Awake only logs an error when any is missing or their lengths differ. The
 * displays are hidden again on a new spin, a failed spin, any bet or line change, and the start of
 * a level-up sequence. OnEnable and OnDisable pair these subscriptions.
 */
using UnityEngine;

public class JackpotListener : MonoBehaviour {

    [SerializeField] private GameObject[] Jackpots = null;
    [SerializeField] private AudioClip[] JackpotClips = null;
    [SerializeField] private float[] JackpotThresholds = null;

    /// <summary>
    /// Picks the level with the highest threshold the win reaches as a multiple of the total bet,
    /// or -1 if none is reached. For example, thresholds {5, 10, 25} with a bet of 100 and a win of
    /// 1200 give level 1.
    /// </summary>
    public int GetJackpotLevelForCredits ( int credits ) {
        int ret = -1;
        float curThreshold = -1f;
        int wagerCredits = credits;
        int betCredits = Slot.Instance.refs.credits.totalBet();

        for ( int ii = 0; ii < Jackpots.Length; ii++ ) {
            if ( JackpotThresholds [ ii ] > curThreshold && wagerCredits >= betCredits * JackpotThresholds [ ii ] ) {
                ret = ii;
                curThreshold = JackpotThresholds [ ii ];
            }
        }

        return ret;
    }

	// Use this for initialization
	void Awake () {
        if ( Jackpots == null || JackpotClips == null || JackpotThresholds == null 
            || Jackpots.Length != JackpotClips.Length || Jackpots.Length != JackpotThresholds.Length ) {
            Debug.LogError("Jackpot Listener: Error, parameters set incorrectly");
        }
    }

    void OnEnable()
    {
        Slot.OnCreditsWon += ShowJackpot;
        Slot.OnSpinBegin += HideJackpot;
        Slot.OnSpinInsufficentCredits += HideJackpot;
        Slot.OnIncrementBetPerLine += HideJackpot;
        Slot.OnDecrementBetPerLine += HideJackpot;
        Slot.OnIncrementLinesPlayed += HideJackpot;
        Slot.OnDecrementLinesPlayed += HideJackpot;
        MessageSystem.LevelUpCommandBus.RegisterCommandListener(typeof(MessageSystem.BeginLevelUpSequence), new MessageSystem.MessageListener(OnLevelUpSequenceStarted), 0);        
    }
    void OnDisable()
    {
        Slot.OnCreditsWon -= ShowJackpot;
        Slot.OnSpinBegin -= HideJackpot;
        Slot.OnSpinInsufficentCredits -= HideJackpot;
        Slot.OnIncrementBetPerLine -= HideJackpot;
        Slot.OnDecrementBetPerLine -= HideJackpot;
        Slot.OnIncrementLinesPlayed -= HideJackpot;
        Slot.OnDecrementLinesPlayed -= HideJackpot;
        MessageSystem.LevelUpCommandBus.RemoveCommandListener(typeof(MessageSystem.BeginLevelUpSequence), new MessageSystem.MessageListener(OnLevelUpSequenceStarted));
    }

    void ShowJackpot(int credits)
    {
        int jplevel = GetJackpotLevelForCredits( credits );
        if ( jplevel != -1 ) {
            // The experience amount is offset by level, so level 0 uses enum value 6 and higher
            // levels use the values that follow.
            ExpManager.AddExp( ( ExpManager.EXP_AMOUNT ) ( 6 + jplevel ), Jackpots[ jplevel ].transform.position );
            Jackpots[ jplevel ].SetActive( true );
            SFXPlayer.Instance.PlayClip( JackpotClips[jplevel] );
            AchievementManager.GrantAchievement( AchievementManager.ACHIEVEMENT.ACH_JACKPOT );
        }
    }
    public void HideJackpot()
    {
        foreach (GameObject jackpot in Jackpots)
        {
            jackpot.SetActive(false);
        }
    }

    /// <summary>
    /// These overloads let HideJackpot match each event's delegate signature.
    /// </summary>
    void HideJackpot(SlotWinData windata)
    {
        HideJackpot();
    }

    void HideJackpot(int i)
    {
        HideJackpot();
    }

    void OnLevelUpSequenceStarted(MessageSystem.BaseMessage m) {
        HideJackpot();
        // Answers the message's callback, if any, once the displays are hidden.
        if(m.Callback != null) {
            m.Callback(null);
        }
    }

}
