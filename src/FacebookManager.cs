/*
 * Keeps the Facebook session state for the game in static fields and runs two sign-in flows
 * against the PRS back end. The coroutines wait for FB to initialize, create a login or update
 * manager, keep it in a static list until it reports success or failure, and start it. A manager
 * logs in to Facebook or refreshes the token, fetches the third-party id if none is cached, then
 * calls PRSAuthFacebook or PRSUpdate. UpdateFacebookData fires four Graph requests whose callbacks
 * fill the picture, name, invites and friends, and several callbacks set
 * FacebookDataNeedsToBeUpdated when they get bad data, so a later refresh retries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

using Facebook.Unity;
using System.Linq;

public class FacebookManager
{

#region Public Properties

    /// <summary>
    /// Graph field name that BeginPRSLogin requests and that OnThirdPartyIDReceived reads back from
    /// the result dictionary.
    /// </summary>
    public static readonly string Facebook_ThirdPartyIDKey = "third_party_id";
    /// <summary>
    /// Cached id shared by both manager types; once it is set, BeginPRSLogin skips the Graph
    /// lookup. Logout clears it, so the next login fetches it again.
    /// </summary>
    private static string _thirdPartyID;

    /// <summary>
    /// When false, ProfilePicture, UserName and UserId return null and FriendCount returns 0. Both
    /// login coroutines set it to true and Logout sets it to false.
    /// </summary>
    private static bool _useFacebook = true;
    public static bool UseFacebook {
        get {
            return _useFacebook;
        }
    }

    private static Texture _profilePicture;
    /// <summary>
    /// Placeholder returned until OnUserNameReceived replaces it.
    /// </summary>
    private static string _userName = "John Doe";

    // Flag to determine if the Facebook data should be refreshed
    public static bool FacebookDataNeedsToBeUpdated = true;

    private static List<FacebookFriend> _friends;
    public static List<FacebookFriend> Friends {
        get {
            return _friends;
        }
    }

    /// <summary>
    /// Holds each in-flight manager so it stays referenced while its asynchronous callbacks are
    /// pending; LoginSucceeded and LoginFailed remove it again.
    /// </summary>
    private static List<FacebookManager.FacebookLoginManager> _loginManagerInstances;
    private static List<FacebookManager.FacebookLoginManager> LoginManagerInstances {
        get {
            if (_loginManagerInstances == null) {
                _loginManagerInstances = new List<FacebookManager.FacebookLoginManager>();
            }
            return _loginManagerInstances;
        }
    }

    /// <summary>
    /// Does the same for pending invite rewards, which InviteCompleteCallback removes when their
    /// request ends.
    /// </summary>
    private static List<FriendInviteReward> _InviteRewardInstance;
    private static List<FriendInviteReward> InviteRewardInstances {
        get {
            if (_InviteRewardInstance == null) {
                _InviteRewardInstance = new List<FriendInviteReward>();
            }
            return _InviteRewardInstance;
        }
    }

    public static Texture ProfilePicture {
        get {
            if (_useFacebook)
                return _profilePicture;
            else
                return null;
        }
        private set {
            _profilePicture = value;
        }
    }

    public static string UserName {
        get {
            if (_useFacebook)
                return _userName;
            else
                return null;
        }
        private set {
            _userName = value;
        }
    }

    public static string UserId {
        get {
            if (_useFacebook)
                return _thirdPartyID;
            else
                return null;
        }
    }

    private static int MaxFriendCount = 15;

    /// <summary>
    /// Caps the reported count without trimming _friends: with 20 friends loaded it returns 15,
    /// with 7 it returns 7, and with no list yet or Facebook off it returns 0.
    /// </summary>
    public static long FriendCount {
        get {
            if (_friends != null && _useFacebook) {
                if (_friends.Count <= MaxFriendCount)
                    return _friends.Count;
                else
                    return MaxFriendCount;
            }
            return 0;
        }
    }

#endregion

#region Public Methods

    /// <summary>
    /// Must be run with StartCoroutine. It yields one frame at a time until FB is initialized, then
    /// runs the update flow, which links the Facebook identity to the current PRS account through
    /// PRSUpdate instead of authenticating.
    /// </summary>
    public static IEnumerator AddFacebookToCurrentAccount (PRSVault.AUTHResultDelegate OnFailure, PRSVault.AUTHResultDelegate OnSuccess)
    {
        if (!FB.IsInitialized) {
            // FB_Init can run at any point before this method is called so
            // wait for the initilization to complete before beginning the
            // login process.

            while (!FB.IsInitialized) {
                yield return null;
            }
        }

        _useFacebook = true;
        FacebookUpdateManager manager = new FacebookUpdateManager(OnFailure, OnSuccess);
        LoginManagerInstances.Add(manager);
        manager.AttemptUpdate();
    }

    /// <summary>
    /// Waits the same way, then runs the plain login flow. Passing false for refreshFBToken skips
    /// the token refresh when already logged in and goes straight to the PRS step.
    /// </summary>
    public static IEnumerator LoginToPRSWithFacebook(PRSVault.AUTHResultDelegate OnFailure, PRSVault.AUTHResultDelegate OnSuccess, bool refreshFBToken = true)
    {
        if (!FB.IsInitialized) {
            // FB_Init can run at any point before this method is called so
            // wait for the initilization to complete before beginning the
            // login process.

            while (!FB.IsInitialized) {
                yield return null;
            }
        }

        _useFacebook = true;
        FacebookLoginManager manager = new FacebookLoginManager(OnFailure, OnSuccess);
        LoginManagerInstances.Add(manager);
        manager.AttemptLogin(refreshFBToken);
    }

    /// <summary>
    /// Only issues the requests. Results arrive later, so the flag is cleared now and set back to
    /// true by the callbacks that detect a failure.
    /// </summary>
    public static void UpdateFacebookData()
    {
        GetProfilePicture();
        GetUserName();
        GetInvites();
        GetFriends();

        FacebookDataNeedsToBeUpdated = false;
    }

    /// <summary>
    /// _userName and _friends are kept, but the getters hide them while _useFacebook is false;
    /// raising the flag makes the next refresh fetch everything again.
    /// </summary>
    public static void Logout()
    {
        _profilePicture = null;
        _thirdPartyID = null;

        _useFacebook = false;
        FacebookDataNeedsToBeUpdated = true;
    }
#endregion

#region Protected Methods

    private static void GetProfilePicture()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.API("me/picture?width=128&height=128", HttpMethod.GET, OnProfilePictureReceived);
        }
    }
    
    private static void GetUserName()
    {
        if (FB.IsInitialized && FB.IsLoggedIn) {
            FB.API("/me?fields=name", HttpMethod.GET, OnUserNameReceived);
        }
    }

    /// <summary>
    /// Unlike the picture and name requests, this and GetFriends call the API without checking that
    /// FB is initialized and logged in.
    /// </summary>
    private static void GetInvites()
    {
        FB.API("/me/apprequests", HttpMethod.GET, OnAppRequestsReceived);
    }

    private static void GetFriends()
    {
        // Requests up to 20 friends with first name and large picture in a single page.
        FB.API("/me/friends?fields=first_name,picture.type(large)&limit=20", HttpMethod.GET, OnFriendsReceived);
    }

    /// <summary>
    /// A missing name leaves the previous value in place and marks the data for another refresh.
    /// </summary>
    private static void OnUserNameReceived(IGraphResult result)
    {
        IDictionary<string, object> resultData = result.ResultDictionary;

        if (resultData != null && resultData.ContainsKey("name")) {
            _userName = resultData["name"] as string;
        } else {
            FacebookDataNeedsToBeUpdated = true;
        }
    }

    private static void OnProfilePictureReceived(IGraphResult result)
    {
        if (result.Error == null) {
            _profilePicture = result.Texture;
        } else {
            FacebookDataNeedsToBeUpdated = true;
        }
    }

    /// <summary>
    /// Each app request whose id is a string starts its own FriendInviteReward, which sends the
    /// current access token and invite id. Entries without a usable id are skipped, and no path
    /// here sets the refresh flag.
    /// </summary>
    private static void OnAppRequestsReceived(IGraphResult result)
    {
        IDictionary<string, object> resultData = result.ResultDictionary;
        if (resultData != null && resultData.ContainsKey("data")) {

            List<object> data = resultData["data"] as List<object>;
            if (data != null) {

                for (int i = 0; i < data.Count; i++) {
                    Dictionary<string, object> requestData = data[i] as Dictionary<string, object>;

                    if (requestData != null) {
                        string inviteID = requestData["id"] as string;

                        if (inviteID != null) {
                            InviteRewardInstances.Add(new FriendInviteReward(AccessToken.CurrentAccessToken.TokenString, inviteID, InviteCompleteCallback));
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// The reward calls this when its request ends, whether it succeeded or not, which drops the
    /// reference held here.
    /// </summary>
    private static void InviteCompleteCallback(FriendInviteReward reward)
    {
        InviteRewardInstances.Remove(reward);
    }

    /// <summary>
    /// Parses RawResult with MiniJSON instead of using ResultDictionary, then rebuilds _friends
    /// from scratch.
    /// </summary>
    private static void OnFriendsReceived(IGraphResult result)
    {
        if (result.Error != null) {
            FacebookDataNeedsToBeUpdated = true;
            Debug.LogErrorFormat("Error getting friends list: {0}", result.Error);
            return;
        }

        Debug.Log("friends list:"+result.RawResult);
        Dictionary<string, object> dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

        List<object> data = dict["data"] as List<object>;
        _friends = new List<FacebookFriend>();
        foreach(var item in data){
            var dataObj = item as Dictionary<string,object>;
            if(dataObj != null){
                var friend = new FacebookFriend(dataObj);
                // Each friend goes to the picture slot at its list position, so the first friend
                // parsed goes to index 0. A slot that comes back null is skipped, but the friend
                // is still added.
                var friendPic = BigSpinDataModel.GetFriendPicMediatorForIndex(_friends.Count);
                if(friendPic != null)
                    friendPic.FriendData = friend;
                _friends.Add(friend);
            }
        }
    }


    #endregion

#region Nested Classes

    /// <summary>
    /// Reuses the whole login sequence and replaces only the final PRS call.
    /// </summary>
    private class FacebookUpdateManager : FacebookLoginManager
    {
        public FacebookUpdateManager(PRSVault.AUTHResultDelegate OnFailure, PRSVault.AUTHResultDelegate OnSuccess) : base(OnFailure, OnSuccess)
        { }

        public void AttemptUpdate()
        {
            AttemptLogin();
        }

        protected override void LoginSucceeded (PRSVault.PRSResponse response)
        {
            base.LoginSucceeded(response);
        }

        /// <summary>
        /// Sends the cached third-party id, the current access token and the composed username,
        /// authorized with the stored PRS auth token. The reply goes to the shared success and
        /// failure handlers.
        /// </summary>
        protected override void ExecutePRSAction ()
        {
            Dictionary<string, string> profileUpdate = new Dictionary<string, string>();
            profileUpdate.Add("facebookThirdPartyId", _thirdPartyID);
            profileUpdate.Add("facebookAuth", AccessToken.CurrentAccessToken.TokenString);

            // This uses a non-standard username that conforms to an agreed upon format
            // so it can use a third party account to reset a cloned account without
            // requiring setup of additional usernames on either end.
            profileUpdate.Add("username", (SystemInfo.deviceUniqueIdentifier + "_" + _thirdPartyID));

            Debug.LogFormat("FacebookUpdateManager.ExecutePRSAction\nprofileUpdate: {0}", profileUpdate.ToString());

            PRSVault.PRS.PRSUpdate(AuthTokenManager.instance.GetAuthToken(), profileUpdate, LoginSucceeded, LoginFailed);
        }
    }

    /// <summary>
    /// One-shot flow for a single sign-in. AttemptLogin leads through a Facebook login or token
    /// refresh to BeginPRSLogin, then to ExecutePRSAction, and each failing branch along the way
    /// ends in LoginFailed.
    /// </summary>
    private class FacebookLoginManager
    {
        protected PRSVault.AUTHResultDelegate m_onLoginFailure;
        protected PRSVault.AUTHResultDelegate m_onLoginSuccess;

        public FacebookLoginManager(PRSVault.AUTHResultDelegate OnFailure, PRSVault.AUTHResultDelegate OnSuccess)
        {
            m_onLoginFailure = OnFailure;
            m_onLoginSuccess = OnSuccess;
        }

        /// <summary>
        /// When already logged in, the granted permissions are logged first. Otherwise a new login
        /// asks only for user_friends.
        /// </summary>
        public void AttemptLogin(bool refreshToken = true)
        {
            if (FB.IsLoggedIn) {

                string debugString = "FacebookManager.AttemptLogin()\nPermissions:";
                foreach(string perm in AccessToken.CurrentAccessToken.Permissions)
                {
                    debugString += string.Format("\n{0}", perm);
                }

                Debug.Log(debugString);

                if (refreshToken) {
                    FB.Mobile.RefreshCurrentAccessToken(OnFacebookTokenRefresh);
                } else {
                    BeginPRSLogin();
                }
            } else {
                List<string> permissions = new List<string>(){"user_friends"};
                FB.LogInWithReadPermissions(permissions, OnFacebookLogin);
            }
        }

        /// <summary>
        /// A null token after the refresh means the session could not be renewed, so it logs out
        /// and restarts an interactive login, which continues in OnFacebookLogin.
        /// </summary>
        private void OnFacebookTokenRefresh(IAccessTokenRefreshResult result)
        {
            if (result.AccessToken == null)
            {
                FB.LogOut();

                List<string> permissions = new List<string>(){"user_friends"};
                FB.LogInWithReadPermissions(permissions, OnFacebookLogin);
            }
            else if (FB.IsLoggedIn)
            {
                BeginPRSLogin();
            }
            else
            {
                LoginFailed(null);
            }

        }

        /// <summary>
        /// The result object is not inspected; success is judged only by FB.IsLoggedIn.
        /// </summary>
        private void OnFacebookLogin(ILoginResult result)
        {
            if (FB.IsLoggedIn) {
                BeginPRSLogin();
            } else {
                LoginFailed(null);
            }
        }

        /// <summary>
        /// A null or empty cached id triggers a Graph request for it first; otherwise it goes
        /// straight to the PRS step.
        /// </summary>
        private void BeginPRSLogin()
        {
            if (_thirdPartyID == null || _thirdPartyID == string.Empty) {
                FB.API("/me?fields=" + Facebook_ThirdPartyIDKey, HttpMethod.GET, OnThirdPartyIDReceived);
            } else {
                ExecutePRSAction();
            }
        }

        /// <summary>
        /// Removes itself from the keep-alive list and raises the refresh flag before reporting
        /// success, so the next check of the flag refetches profile data.
        /// </summary>
        protected virtual void LoginSucceeded(PRSVault.PRSResponse response)
        {
            LoginManagerInstances.Remove(this);

            FacebookDataNeedsToBeUpdated = true;

            m_onLoginSuccess(response);
        }

        /// <summary>
        /// A null response means the flow stopped before any PRS request. A precheck-failure
        /// response carrying the current stack trace is then built, so the failure callback always
        /// receives a non-null response.
        /// </summary>
        protected void LoginFailed(PRSVault.PRSResponse response)
        {
            LoginManagerInstances.Remove(this);

            if (response != null) {
                m_onLoginFailure(response);
            } else {
                PRSVault.PRSResponse errorResponse = new PRSVault.PRSResponse();
                errorResponse.ErrorMessage = string.Format("Facebook Login Failed before it was sent.\nStackTrace: {0}", Environment.StackTrace);
                errorResponse.State = PRSVault.PRSResponse.ResponseState.REQUEST_FAILED_PRECHECK;
                m_onLoginFailure(errorResponse);
            }
        }

        /// <summary>
        /// Logs every returned key and value. It then caches the id and continues only when the key
        /// is present.
        /// </summary>
        private void OnThirdPartyIDReceived(IResult result)
        {
            IDictionary<string, object> resultData = result.ResultDictionary;

            string debugString = "FacebookManager.OnThirdPartyIDReceived()\n";
            if (resultData != null) {
                foreach (KeyValuePair<string,object> pair in resultData) {
                    debugString += string.Format("\n{0} : {1}", pair.Key, pair.Value);
                }
            }

            Debug.Log(debugString);

            if (resultData != null && resultData.ContainsKey(Facebook_ThirdPartyIDKey)) {
                _thirdPartyID = resultData[Facebook_ThirdPartyIDKey] as string;
                ExecutePRSAction();
            } else {
                LoginFailed(null);
            }
        }

        /// <summary>
        /// Default action: authenticate with PRS using the cached id and the current access token.
        /// FacebookUpdateManager overrides it.
        /// </summary>
        protected virtual void ExecutePRSAction()
        {
            PRSVault.PRS.PRSAuthFacebook(
                LoginSucceeded, LoginFailed, _thirdPartyID,
                AccessToken.CurrentAccessToken.TokenString);
        }
    }

#endregion
}
