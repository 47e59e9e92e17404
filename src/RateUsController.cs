using System.Collections;
using UnityEngine;

/// <summary>
/// Decides when to show the rate prompt from launch counts, days, time in game and counted gameplay
/// events.
/// </summary>
public class RateUsController : MonoBehaviour {
    #region Variables 

    #region Public

    /// <summary>
    /// Text asset which is initialized in the Unity Editor by the path is in 'Prefabs/ScriptObjects/RateUs'
    /// </summary>
    public TextAsset rateUsData;
    
    public RateUsView rateUsScreen;

    /// <summary>
    /// Game Data depending on some parameters
    /// </summary>
    private RateUsData currentRateUsData;

    /// <summary>
    /// Hashtable where parameters from 'Text asset' names are stored
    /// </summary>
    protected Hashtable RateUsParams;

    /// <summary>
    /// Unique if RateUsController exist in the game scene
    /// </summary>
    public static RateUsController Instance;

    /// <summary>
    /// Callback invoked with no arguments; openCallback and closeCallback must be set before a
    /// check fires or a button is pressed.
    /// </summary>
    public delegate void RateUsCallback();

    public RateUsCallback closeCallback;

    public RateUsCallback openCallback;
    #endregion

    #region Protected

    protected int starRateIndex;

    private bool areEventsDetecting = false;

    private bool isCheckingStarted = false;

    /// <summary>
    /// is used in the EventTriggered method
    /// </summary>
    private int triggeredEventsCount = 0;

    private Coroutine checkCoroutine;

    #endregion

    #endregion

    #region Properties

    public string RateUsURL {
        get { return currentRateUsData.GameUrl; }
    }

    #endregion

    #region MonoBehaviour callbacks

    private void Awake() {
        Instance = this;

        LoadData();

        isCheckingStarted = false;
    }

    

	private void Start () {
        SecureConfig.Instance.SecureConfigErrorEvent += SecureConfigError;
    }
	
    private void SecureConfigError(bool fromNetwork, int resultCode)
    {
        LoadData(null);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// RateUsParams Hashtable gets all params from 'Text asset'
    /// currentRateUsData class gets all needed parameters from RateUsParams Hashtable
    /// </summary>
    /// <param name="config">If not null then text data is coming from the ServerSecureWebView</param>
    public void LoadData(string config) {

        // Unlike the other config loaders, any remote config is used as given, with no version
        // check.
        if (config == null) {
            config = rateUsData.text;
        }
        
        RateUsParams = DALMELIO.MiniJSON.jsonDecode(config) as Hashtable;

        System.Collections.ArrayList waitingForEvent = RateUsParams["waitingForEvents"] as System.Collections.ArrayList;

        string[] waitingForEvents = new string[waitingForEvent.Count];
        for (int i = 0; i < waitingForEvent.Count; i++) {
            waitingForEvents[i] = waitingForEvent[i].ToString();
        }

        string gameUrl = RateUsParams["gameUrl"].ToString();

        // Every key read here is required; a missing key or a value that isn't an integer throws
        // and leaves the previous data in place.
        currentRateUsData = new RateUsData(
            int.Parse(RateUsParams["rateUsPeriodDays"].ToString()),
            int.Parse(RateUsParams["rateUsPeriodLaunchers"].ToString()),
            int.Parse(RateUsParams["waitInGameMinutesInSeconds"].ToString()),
            int.Parse(RateUsParams["waitForEventsCount"].ToString()),
            waitingForEvents,
            int.Parse(RateUsParams["neverAgainPeriod"].ToString()),
            gameUrl
        );
    }

    /// <summary>
    /// Call SecureWebView method and returns config in the LoadData(string config) as argument
    /// </summary>
    public void LoadData() {
        SecureConfigHelper.getConfig("sc-rate-us", LoadData);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// his method is attached to Callback of RateUsUIStar
    /// </summary>
    /// <param name="index"></param>
    public void OnButtonClick_RateStar(int index) {
        starRateIndex = index;
        rateUsScreen.StarClickedEvent(index);
    }

    /// <summary>
    /// This method is attached to Callback of Close button on the RateUs Survey panel
    /// Survey panel - Panel with feedback and "Rate Us 5*" Buttons
    /// </summary>
    public void OnButtonClick_Close() {
        //Specified sound for this CloseButton - "lobby_button_select"
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        GoToSurvey();
    }

    /// <summary>
    /// This method is attached to Callback of Submit button on the RateUs Survey panel
    /// Survey panel - Panel with feedback and "Rate Us 5*" Buttons
    /// </summary>
    public void OnButtonClick_Submit() {
        // Only 4 or 5 stars lead to the store; lower ratings get the feedback dialog.
        if (starRateIndex > 3) {
            GoToAppStore();
        } else {
            rateUsScreen.ShowFeedbackDialog();
        }
    }
    
    /// <summary>
    /// This method is attached to Callback of DontShowAgain button on  RateUs Survey panel
    /// </summary>
    public void OnButton_DontShowAgain() {
        currentRateUsData.StopShowRateScreen();
        StopChecking();
        closeCallback();
    }

    /// <summary>
    /// This method is attached to Callback of Yes button on  RateUs Survey panel
    /// </summary>
    public void OnButtonClick_Yes() {
        //Specified sound for this CloseButton - "lobby_button_select"
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        GoToAppStore();
        closeCallback();
    }

    /// <summary>
    /// Opens URL to rate in AppStore\Google Play, stops showing the rate screen and stops checking
    /// </summary>
    protected void GoToAppStore() {
        Application.OpenURL(currentRateUsData.GameUrl);
        currentRateUsData.StopShowRateScreen();
        StopChecking();
    }

    /// <summary>
    /// Resets currentRateUsData and Shows RateUs Survey
    /// </summary>
    protected void GoToSurvey() {
        rateUsScreen.ShowFeedbackDialog();
        // The rate data is reset after the feedback dialog is shown, so an old count does not
        // trigger the prompt again.
        currentRateUsData.Reset(true);
        StopChecking();

    }

    /// <summary>
    /// The main method - It defines a game state(true or false) on scene loading, opening\closing popups.
    /// Game state sends to EventTrigger() method, if state is true, method return it.
    /// Otherwise, game state must be stable with WaitInGameMinutes seconds, all this time state goes to
    /// the EventTriggered() and there checks on rule - if it is true then return state otherwise waiting.
    /// Call this method on Start if BaseGame scene starts or after closing any panel 
    /// (but before call it in a closing panel script, call EventTriggered with args true)
    /// </summary>
    public void StartCheck() {
        if (!currentRateUsData.AllowToShow()) {
            return;
        }

        // Whole days between the current and last launch; for example 9.5 days counts as 9.
        int daysLeft = (currentRateUsData.CurrentLaunchDate - currentRateUsData.LastLaunchDate).Days;
        int launchesDone = currentRateUsData.LaunchTimes;

        Debug.Log("daysLeft = " + daysLeft);
        Debug.Log("launchesDone = " + launchesDone);
        
        // Waiting starts when days exceed the period, not equal it, or when launches reach their
        // limit.
        if (daysLeft > currentRateUsData.RateUsPeriodDays || currentRateUsData.LaunchTimes >= currentRateUsData.RateUsPeriodLaunchers) {
            StopChecking();
            checkCoroutine = StartCoroutine(WaitForCheck());
        }
    }

    /// <summary>
    /// WaitForCheck() Coroutine - wait currentRateUsData.WaitInGameMinutesSeconds time and calls StartDetectingEvent()
    /// method
    /// </summary>
    protected System.Collections.IEnumerator WaitForCheck() {
        Debug.Log("WaitForCheck -- detect Natural pause");
        areEventsDetecting = false;
        // Setting this before the wait lets a PAUSE event open the prompt even while the wait
        // still runs.
        isCheckingStarted = true;
        triggeredEventsCount = 0;
        // WaitInGameMinutesSeconds is treated as seconds here.
        yield return new WaitForSeconds(currentRateUsData.WaitInGameMinutesSeconds);
        StartDetectingEvents();
    }

    /// <summary>
    /// Short method, but it is better than change field outside
    /// When it is called - in EventTriggered(RateEvent rateEvent) method ifs will be false, because of
    /// assignment of areEventsDetecting is true
    /// </summary>
    public void StartDetectingEvents() {
        Debug.Log("StartDetectingEvents");
        areEventsDetecting = true;
    }

    /// <summary>
    /// This method handles detected events (See RateUsData class - enum RateEvent)
    /// If detected events equal WaitForEventsCount - game state is true
    /// </summary>
    /// <param name="rateEvent">rateEvent is an enum - the ways in which the game detects an event (RateEvent.WIN, RateEvent.HIGH_ROLLER, RateEvent.PAUSE)</param>
    public void EventTriggered(RateUsData.RateEvent rateEvent) {
        if (areEventsDetecting) {
            // A matching event adds at most one to the count, even if the list holds it more than
            // once.
            foreach (RateUsData.RateEvent e in currentRateUsData.WaitingForEvents) {
                if (e == rateEvent) {
                    triggeredEventsCount++;
                    break;
                }
            }

            // The test uses == rather than >=, so the prompt opens only on the event that reaches
            // the count; later events pass it by.
            if (triggeredEventsCount == currentRateUsData.WaitForEventsCount) {
                openCallback();
                if (currentRateUsData.CheckForNeverAgainPeriod()) {
                    rateUsScreen.ShowDontAskMe();
                }
            }
        } else if (rateEvent == RateUsData.RateEvent.PAUSE && isCheckingStarted) {
            openCallback();
            if (currentRateUsData.CheckForNeverAgainPeriod()) {
                rateUsScreen.ShowDontAskMe();
            }
        }
    }

    /// <summary>
    /// Clears both flags and the coroutine so no later event or wait can reopen the prompt.
    /// </summary>
    protected void StopChecking() {
        isCheckingStarted = false;
        if (checkCoroutine != null) {
            StopCoroutine(checkCoroutine);
            checkCoroutine = null;
        }
        areEventsDetecting = false;
    }

    #endregion
}
