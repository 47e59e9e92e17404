/*
 * Drives sign-in to the PRS backend and reacts to its results. Static entry points pick a login
 * type, mark a login as pending in PersistentDataManager, and then either call PRS directly or
 * raise a flag that Update turns into a Facebook coroutine. Server callbacks only queue their
 * response. Update later hands one queued response per frame to OnLoginSuccess or OnLoginFailure,
 * which clear the pending flag and then either store the token and grant new-user rewards or
 * retry. Update also restarts the preferred login whenever no login is pending and the stored
 * token is missing or invalid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PRSVault;
using Facebook.Unity;

public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and kept, since later copies remove themselves; static members reach
    /// this component through it.
    /// </summary>
    private static LoginManager _instance = null;
    public static LoginManager Instance { get { return _instance; } }
    bool m_bAwardStartingChips = false;
    /// <summary>
    /// Passed to the next Facebook login coroutine and then reset to true, so a false set after a
    /// NEED_NEW_FB_TOKEN failure applies to one attempt only.
    /// </summary>
    static bool _bRefreshFBToken = true;
    /// <summary>
    /// StartCoroutine belongs to a MonoBehaviour instance, so the static entry points raise these
    /// flags and the next Update starts the coroutine.
    /// </summary>
    static bool _bStartFacebookLoginCoroutine = false;
    static bool _bStartFacebookAddCoroutine = false;
    /// <summary>
    /// Makes the Facebook login analytics event fire once for the life of the process, however
    /// often the token is renewed.
    /// </summary>
    static bool _bFacebookLoginReported = false;

    #region Async Responses
    private static AUTHResultDelegate loginFailureResponse;
    private static AUTHResultDelegate loginSuccessResponse;
    private static AUTHResultDelegate updateSuccessResponse;
    private static AUTHResultDelegate firstTimeLoginResponse;
    private static AUTHResultDelegate firstTimeLoginFailure;
    private static AUTHResultDelegate firstTimeLoginSuccess;
    private class AsyncResponse
    {
        public bool success;
        public PRSResponse response;
        public AsyncResponse(bool s, PRSResponse r)
        {
            response = r;
            success = s;
        }
    }
    /// <summary>
    /// Responses queued by the static async callbacks, handled oldest first, one per Update.
    /// </summary>
    static List<AsyncResponse> _Responses = new List<AsyncResponse>();
    #endregion

    /// <summary>
    /// Backed by PersistentDataManager, so the pending state lives there; every entry point returns
    /// early while it is true.
    /// </summary>
    public static bool LoginPending
    {
        get
        {
            return PersistentDataManager.LoginInProgress;
        }
        private set
        {
            PersistentDataManager.LoginInProgress = value;
        }
    }

    /// <summary>
    /// Reads give false, and writes are dropped, while no LoginManager instance exists.
    /// </summary>
    public static bool AwardStartingChips
    {
        get
        {
            if (Instance != null)
            {
                return Instance.m_bAwardStartingChips;
            }
            return false;
        }
        set
        {
            if (Instance != null)
            {
                Instance.m_bAwardStartingChips = value;
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            // Destroys only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }
        else
        {
            _instance = this;
        }
        DontDestroyOnLoad(_instance);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // No login starts until the level reward config is parsed. After that, a missing or
        // invalid token, or a Facebook preference without an active Facebook session, restarts the
        // preferred login on every frame that no login is pending.
        if (!LoginPending && LevelRewardManager.LevelRewardConfigParsed)
        {
            if (AuthTokenManager.instance.GetAuthToken() == null ||  !AuthTokenManager.instance.GetAuthToken().IsTokenValid() ||
                (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN && !FB.IsLoggedIn))
            {
                AttemptPreferedLogin();
            }
        }

        // Login is checked first, so when both flags are set the add-account coroutine waits for a
        // later frame.
        if (_bStartFacebookLoginCoroutine)
        {
            StartCoroutine(FacebookManager.LoginToPRSWithFacebook(OnAsyncLoginFailure, OnAsyncLoginSuccess, _bRefreshFBToken));
            _bRefreshFBToken = true;
            _bStartFacebookLoginCoroutine = false;
            
        }
        else if (_bStartFacebookAddCoroutine)
        {
            StartCoroutine(FacebookManager.AddFacebookToCurrentAccount(OnAsyncLoginFailure, OnAsyncLoginSuccess));
            _bStartFacebookAddCoroutine = false;
        }

        if (_Responses.Count > 0)
        {
            AsyncResponse curResponse = _Responses[0];
            _Responses.Remove(curResponse);

            if (curResponse.success)
            {
                OnLoginSuccess(curResponse.response);
            }
            else
            {
                OnLoginFailure(curResponse.response);
            }
        }


        if (AuthTokenManager.instance != null && AuthTokenManager.instance.GetAuthToken() != null && AuthTokenManager.instance.GetAuthToken().IsTokenValid() &&
            !_bFacebookLoginReported && PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
        {
            AnalyticsHelper.LogLogin();
            _bFacebookLoginReported = true;
        }
    }

    public static void AttemptPreferedLogin()
    {
        // A Facebook preference goes to FacebookLogin; every other value, including unlisted ones,
        // falls back to the username login.
        switch (PersistentDataManager.LoginPreference)
        {
            case (LOGIN_TYPE.FACEBOOK_LOGIN):
                FacebookLogin();
                break;
            case (LOGIN_TYPE.NO_PREFERENCE):
			case (LOGIN_TYPE.DEFAULT_LOGIN):
            default:
                DefaultLogin();
                break;
        }
    }
    public static void DefaultLogin()
    {
        // Overwrites the stored preference, so a failure routed here also moves a Facebook user to
        // the default login for later automatic attempts.
        if (!LoginPending)
        {
            PersistentDataManager.LoginPreference = LOGIN_TYPE.DEFAULT_LOGIN;
            LoginPending = true;

            PRS.PRSAuthUsername(OnAsyncLoginSuccess, OnAsyncLoginFailure);
            
        }
    }

    public static void FacebookLogin()
    {
        if (!LoginPending)
        {
            PersistentDataManager.LoginPreference = LOGIN_TYPE.FACEBOOK_LOGIN;
            LoginPending = true;
            _bStartFacebookLoginCoroutine = true;
        }
    }

    public static void AddFacebookToExistingAccount()
    {
        if (!LoginPending)
        {
            // Shares the pending flag with logins, so an add request is dropped while a login
            // runs, and the reverse.
            PersistentDataManager.LoginPreference = LOGIN_TYPE.FACEBOOK_LOGIN;
            LoginPending = true;
            _bStartFacebookAddCoroutine = true;
        }
    }

    private void OnLoginFailure(PRSResponse response)
    {
        // Cleared before the switch because each retry below returns early while a login is
        // pending.
        LoginPending = false;

        switch (response.State)
        {
            // Retries Facebook with false passed as the refresh flag for that one attempt.
            case (PRSResponse.ResponseState.NEED_NEW_FB_TOKEN):
                _bRefreshFBToken = false;
                FacebookLogin();
                break;

            case (PRSResponse.ResponseState.NO_PREFERENCE):
            case (PRSResponse.ResponseState.AUTH_FAILED):
            // These states abandon the current method and switch the preference to the default
            // login.
            case (PRSResponse.ResponseState.REQUEST_FAILED_PRECHECK):
                DefaultLogin();
                break;

            case (PRSResponse.ResponseState.DECODING_FAILED):
            case (PRSResponse.ResponseState.KEEP_ALIVE_FAILURE):
                // Shows the network error, then retries with the preference unchanged.
                PersistentDataManager.DisplayNetworkError();
                AttemptPreferedLogin();
                break;
            default:
                AttemptPreferedLogin();
                break;
        }
    }

    private void OnLoginSuccess(PRSResponse response)
    {
        LoginPending = false;

        // The profile is cast with as, so a profile that is not a string-keyed dictionary is
        // passed on as null.
        PersistentDataManager.SetUserNameFromProfile(response.Profile as Dictionary<string, object>);
        // Update checks this token every frame; once it is valid, automatic logins stop.
        AuthTokenManager.instance.SetAuthToken(response.Token);

        //Award Chips and show chip popup if they are new|invalid|fb
        if (response.State == PRSResponse.ResponseState.VALID_NEW_USER)
        {
            // A brand new account gets the starting-chips flag, one EXP, one level and the
            // banner-ads blob entry set to 1. The Facebook-connected event is logged only if the
            // account signed in through Facebook.
            AwardStartingChips = true;
            PersistentDataManager.AddEXP(1);
            PersistentDataManager.AddLevels(1);
            PersistentDataManager.AddBlobData(AdDataKeys.BlobID, AdDataKeys.BannerAdsEnabledKey, 1);
            if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
            {
                AnalyticsHelper.LogFacebookConnected();
            }
        }
        else if (response.State == PRSResponse.ResponseState.ADD_FB_SUCCESS)
        {
            // Linking Facebook to an existing account pays the Facebook bonus in chips instead of
            // the new-user rewards.
            SlotCredits.depositCredits(PersistentDataManager.FacebookBonus);
            AnalyticsHelper.LogFacebookConnected();
        }        

    }

    private static void OnAsyncLoginFailure(PRSResponse response)
    {
        // Logs with the current stack trace, then queues the failure for Update.
        Debug.LogFormat("Login Failure received from server, error: {0}\nstack Trace: {1}", response.ErrorMessage, System.Environment.StackTrace);
        _Responses.Add(new AsyncResponse(false, response));
    }

    private static void OnAsyncLoginSuccess(PRSResponse response)
    {
        // The log line needs a token, but the response is queued whether or not one came back.
        if (response != null && response.Token != null)
        {
            Debug.Log("Login Success received from server, token received");
        }
        _Responses.Add(new AsyncResponse(true, response));
    }

    private static void OnAsyncUpdateSuccess(PRSResponse response)
    {
        Debug.LogFormat("Update Success Receieved from server, state: {0}", response.State);
        // Queued as a success, so it takes the same OnLoginSuccess path as a login.
        _Responses.Add(new AsyncResponse(true, response));
    }
}
