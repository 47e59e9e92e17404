/*
 * Routes deeplink strings to game actions. Open matches a location by exact name or prefix and
 * opens store sections, grants chips, spins, SKUs or exp, changes notification preferences, plays
 * video ads, loads scenes or dialogs, or starts Facebook login. A link given at launch is held in
 * StartupDeeplink and run by Update once the app is past its loading scenes. Opening a lobby
 * section may need the lobby scene loaded first, so a static flag blocks further links while a
 * coroutine waits for the lobby to report ready. The component lives on a persistent object
 * created by Instance, and any other copy removes itself.
 */
using System;
using System.Collections;
using static Billing;
using UnityEngine;
using Facebook.Unity;

public partial class Deeplinking : MonoBehaviour
{
    /// <summary>
    /// Holds the link to run once the app has left its loading scenes; Update consumes it and
    /// clears it.
    /// </summary>
    public string StartupDeeplink
    {
        get;
        set;
    }

	private static Deeplinking _instance;
    /// <summary>
    /// Lazily creates a dedicated GameObject carrying DontDestroy and this component, so the helper
    /// and the coroutines it starts belong to that object rather than to a scene object.
    /// </summary>
    public static Deeplinking Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject deeplinkingObject = new GameObject("DeeplinkingHelperObject");
                deeplinkingObject.AddComponent<DontDestroy>();
                _instance = deeplinkingObject.AddComponent<Deeplinking>();
            }
            return _instance;
        }
    }

    // This is so we don't invite repeatedly if they do invite facebook and then connect
    // where both operations would need FB auth
    private bool ShouldInvite = false;
    private const string FBInviteResourceName = "FacebookInvite";
    /// <summary>
    /// Static gate shared by every call to Open. It is cleared only while a lobby section is being
    /// opened, and links that arrive during that time are dropped.
    /// </summary>
    private static bool _ready = true;

    public static void Open(string location)
    {
        Debug.LogFormat("Opening deeplink {0}", location);
        if (!_ready)
        {
            Debug.LogFormat("Failed to open deeplink, deeplink already in progress");
            return;
        }

        // 'store' alone opens the chip store. Any longer string starting with 'store' has its
        // first six characters dropped to get the section name, so 'store_vip' opens section
        // 'vip'.
        if (location.StartsWith("store"))
        {
            IAPDialog.OpenTag = "deeplink";
            if (location == "store")
            {
                PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
            }
            else
            {
                string storeSection = location.Substring("store_".Length);
                PersistentObjects.Instance.GetIAPDialog().OpenStore(storeSection);
            }
        }
        else if (location == "dailyspin")
        {
            BigSpinDataModel.PurchaseOptionConfig = BigSpinConfigIDs.CONFIG_BOUGHT_1;
        }
        else if (location.StartsWith("grantspins_"))
        {
            // Grants one spin under the bought config, whatever text follows the prefix.
            BigSpinDataModel.AddBoughtSpin(BigSpinConfigIDs.CONFIG_BOUGHT_1, true);
        }
        else if (location.StartsWith("url_"))
        {
            string url = location.Substring("url_".Length);
            Application.OpenURL(url);
        }
        else if (location.StartsWith("lobby_"))
        {
            string eventName = location.Substring("lobby_".Length);
            Instance.OpenLobbyLocation(eventName);
        }
        else if (location.StartsWith("buysku_"))
        {
            string skuName = location.Substring("buysku_".Length);
            // The purchase result is handled by SKUManager.onPurchaseComplete; nothing in this
            // class changes.
            StoreDialog.Instance.Purchase(skuName, SKUManager.onPurchaseComplete, null);
        }
        else if (location.StartsWith("grantsku_"))
        {
            string input = location.Substring("grantsku_".Length);
            int amount = 0;
            // Numeric input is a raw chip amount: 'grantsku_500' adds 500 chips, while '0' or '-5'
            // parse but grant nothing. Non-numeric input is a SKU name whose reward is granted,
            // then logged as chips if the SKU has credits and as an item otherwise.
            if (Int32.TryParse(input, out amount))
            {
                if (amount > 0)
                {
                    PersistentDataManager.ModifyChipCount(amount);
                    AnalyticsHelper.LogFreeChips(amount);
                }
            }
            else
            {
                SKUManager.GrantSKUReward(input);
                int chipsGranted = SKUManager.GetCreditsForSKU(input);
                if (chipsGranted > 0)
                    AnalyticsHelper.LogFreeChips(chipsGranted);
                else
                    AnalyticsHelper.LogFreeItem(SKUManager.GetItemForSKU(input));
            }
        }
        else if (location.StartsWith("grantexp_"))
        {
            string input = location.Substring("grantexp_".Length);
            int amount = SKUManager.ValueFromString(input);

            // Only positive values are granted, so the cast to uint below never sees a negative
            // amount.
            if (amount > 0)
            {
                ExpManager.AddExp((uint)amount);
            }
        }
        else if (location == "FBlogin")
        {
                // Initiate login
                Instance.LoginWithFacebook();
        }
        else if (location == "FBinvite")
        {
            Instance.InviteFacebookFriends();
        }
        else if (location == "enablepush")
        {
            // An unset preference reads as 1, so enabling a setting that is already on or never
            // set returns early without saving or updating analytics. The disable branches always
            // write and update.
            if (PlayerPrefs.GetInt("servernotifications_enabled", 1) == 1)
            {
                return;
            }

            PlayerPrefs.SetInt("servernotifications_enabled", 1);
            PlayerPrefs.Save();

            AnalyticsHelper.UpdateUserProperties();
        }
        else if (location == "disablepush")
        {
            PlayerPrefs.SetInt("servernotifications_enabled", 0);
            PlayerPrefs.Save();

            AnalyticsHelper.UpdateUserProperties();
        }
        else if (location == "enablelocal")
        {
            if (PlayerPrefs.GetInt("localnotifications_enabled", 1) == 1)
            {
                return;
            }

            PlayerPrefs.SetInt("localnotifications_enabled", 1);
            PlayerPrefs.Save();

            AnalyticsHelper.UpdateUserProperties();
        }
        else if (location == "disablelocal")
        {
            PlayerPrefs.SetInt("localnotifications_enabled", 0);
            PlayerPrefs.Save();

            AnalyticsHelper.UpdateUserProperties();
        }
        else if (location.StartsWith("videoAd_"))
        {
            string adString = location.Substring("videoAd_".Length);
            // Any exception from playing the ad is logged and swallowed, so Open itself does not
            // throw here.
            try
            {
                PersistentObjects.Instance.GetVideoAdManager().PlayVideoAd(adString, null);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Exception attempting to play Video Ad: {0}", e.Message);
            }
        }
        else if (location.StartsWith("location."))
        {
            // Dotted form: 'location.game.X' loads scene X, and 'location.menu.profile' or
            // 'location.menu.settings' shows that dialog if it exists. Other menu names do
            // nothing.
            string target = location.Substring("location.".Length);
            if (target.StartsWith("game."))
            {
                string gamename = target.Substring("game.".Length);


                PersistentObjects.LoadLevel(gamename, true);
            }
            else if (target.StartsWith("menu."))
            {
                string menu = target.Substring("menu.".Length);
                if (menu == "profile")
                {
                    DialogInterface dlg = PersistentObjects.Instance.GetProfileDialog();
                    if (dlg != null)
                    {
                        dlg.Show();
                    }
                }
                else if (menu == "settings")
                {
                    DialogInterface dlg = PersistentObjects.Instance.GetSettingsDialog();
                    if (dlg != null)
                    {
                        dlg.Show();
                    }
                }
            }
        }
        else if (location.StartsWith("event_"))
        {
            string eventName = location.Substring("event_".Length);
        }
        else
        {
            Debug.LogError("Deeplinking Unknown location: " + location);
        }
    }

    private void LoginWithFacebook()
    {
        LoginManager.AddFacebookToExistingAccount();
    }

    private void OnPRSLoginFailure(PRSVault.PRSResponse response)
    {
        Debug.LogErrorFormat("Login Failure: {0}", response.ErrorMessage);

        // Show error dialog
        DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, null, null);
    }

    private void OnPRSLoginSuccess(PRSVault.PRSResponse response)
    {
        Debug.Log("Login Success");
        // Invoke by name defers InviteFacebookFriends instead of calling it inside the login
        // callback; clearing the flag limits it to one invite per login.
        if (ShouldInvite)
        {
            Invoke("InviteFacebookFriends", 0);
            ShouldInvite = false;
        }
    }

    private static void OnFBInviteComplete(Facebook.Unity.IResult result)
    {
        // An error is only logged; the recipient count below is still computed and logged, falling
        // back to 0.
        if (result.Error != null)
        {
            Debug.LogErrorFormat("Invite friends error: {0}", result.Error);
        }
        // If the app request completes it doesn't mean people have been invited. 
        // All we know is that the app request window was closed by the user. 
        // No other details are passed back to the mobile app about what happens next.
        int recipientCount = 0;
        // Check if the user did appear to successfully return a result from the app request window.
        if (result.ResultDictionary.ContainsKey("to"))
        {
            string recipientList = result.ResultDictionary["to"] as string;
            if (recipientList != null)
            {
                // 'to' holds a comma-separated list of recipients, so 'a,b,c' counts 3; a missing
                // key or a non-string value leaves the count at 0.
                recipientCount = recipientList.Split(',').Length;
            }
        }
        AnalyticsHelper.LogShare(recipientCount);
    }
    

    private bool LobbyOpenAndReady()
    {
        // Ready requires both that the loaded scene is the lobby scene and that its Lobby object
        // reports Ready; if either fails the result is false.
        if (Application.loadedLevelName != Lobby.SCENE_NAME)
            return false;
        Lobby lobby = GameObject.FindObjectOfType<Lobby>();
        if (lobby == null)
        {
            Debug.LogFormat("Deeplinking.LobbyOpenAndReady()\nLobby object not found!");
            return false;
        }
        
        return lobby.Ready;
    }

    private void OpenLobbyLocation(string sectionName)
    {
        // Blocks Open until the section is shown. If the lobby is not ready, a scene load is
        // requested and a coroutine waits. Once the lobby is ready the coroutine calls back into
        // this method, which then takes the else branch and reopens the gate.
        _ready = false;
        if (!LobbyOpenAndReady())
        {
            PersistentObjects.LoadLevel(Lobby.SCENE_NAME, true);
            try
            {
                StartCoroutine(OpenLobbyScene(sectionName));
            }
            catch(Exception e)
            {
                // Reopens the gate if the coroutine could not be started, so later links are not
                // dropped.
                Debug.LogErrorFormat("Deeplinking.OpenLobbyLocation()\nException in OpenLobbyScene coroutine: {0}", e.Message);
                _ready = true;
            }
        }
        else
        {
            Lobby lobby = GameObject.FindObjectOfType<Lobby>();
            lobby.OpenLobbySection(sectionName);
            _ready = true;
        }
    }

    private IEnumerator OpenLobbyScene(string sectionName)
    {
        // Polls once per frame with no timeout, so the gate stays closed until the lobby reports
        // ready.
        while (!LobbyOpenAndReady())
        {
            yield return null;
        }

        OpenLobbyLocation(sectionName);
    }

	// Use this for initialization
	private void Start ()
    {
		// Reading Instance here creates the helper if none exists yet, so any component not
		// created by Instance removes itself.
		if(this != Deeplinking.Instance)
        {
            Destroy(this);
            Debug.LogError("Deeplinking: Do not manually add Deeplinking component to scene objects");
        }
	}

    private bool DeeplinkingReady()
    {
        // && binds tighter than ||, so this is true when the lobby scene is loaded and ready, or
        // when the current scene is neither of the two loading scenes.
        return LobbyOpenAndReady() && Application.loadedLevelName == Lobby.SCENE_NAME || 
            (Application.loadedLevelName != "preloading_scene" && 
            Application.loadedLevelName != "loading_scene");
    }

    // Update is called once per frame
    private void Update()
    {
        if(!string.IsNullOrEmpty(StartupDeeplink) && DeeplinkingReady())
        {
            // Cleared before Open runs, so the startup link executes only once.
            string linkToExecute = StartupDeeplink; StartupDeeplink = null;
            Open(linkToExecute);
        }
    }
}
