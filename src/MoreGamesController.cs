/*
 * Builds a scrolling list of game entries from a JSON config, using a fetched config only when its
 * version is newer than the bundled text asset. Start subscribes to the config error event and
 * then requests the remote config, which arrives through LoadData(string); an error calls
 * LoadData(null) so the bundled asset is used instead. LoadData fills currentMoreGamesData, and
 * UpdateScrollListView clones a template row for each entry. Orientation and resolution events,
 * subscribed only while the component is enabled, rescale the list between landscape and portrait.
 * Awake caches the list's RectTransform before OnEnable subscribes those events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesController : MonoBehaviour {
    public TextAsset moreGamesData;

    public ScrollRect MoreGamesListScroll;

    public Transform MoreGamesContentObject;
    
    public Transform MoreGamesListContent;

    /// <summary>
    /// More games data list
    /// </summary>
    private MoreGamesData[] currentMoreGamesData;

    protected Hashtable moregamesParams;

    protected RectTransform _moregamesListRectTransform;

    /// <summary>
    /// Raw "MoreGamesList" array from the last decoded config; its Count sets the size of
    /// currentMoreGamesData.
    /// </summary>
    private System.Collections.ArrayList moregamesList;

    System.Collections.Hashtable currentMoreGameParams;

    private void Awake() {
        _moregamesListRectTransform = MoreGamesListContent.GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Subscribing before LoadData() means a config error reported during the request already
        // reaches SecureConfigError.
        SecureConfig.Instance.SecureConfigErrorEvent += SecureConfigError;
        LoadData();
    }

    private void OnDestroy()
    {
        SecureConfig.Instance.SecureConfigErrorEvent -= SecureConfigError;
    }
	
    private void SecureConfigError(bool fromNetwork, int resultCode)
    {
        // A config error falls back to the bundled moreGamesData asset, and the error details are
        // ignored.
        LoadData(null);
    }

    private void OnEnable() {
        DeviceChange.OnOrientationChange += DeviceChange_OnOrientationChange;
        DeviceChange.OnResolutionChange += DeviceChange_OnResolutionChange;
    }

    private void OnDisable() {
        DeviceChange.OnOrientationChange -= DeviceChange_OnOrientationChange;
        DeviceChange.OnResolutionChange -= DeviceChange_OnResolutionChange;
    }

    /// <summary>
    /// Loads data which returns by securewebview.
    /// </summary>
    /// <param name="config">More Games json data</param>
    public void LoadData(string config) {
        // A null config means the bundled text is used with no version check; a non-null config
        // goes through CheckVersion, which can still swap in the bundled text.
        if (config == null) {
            config = moreGamesData.text;
        } else {
            config = CheckVersion(config);
        }
        
        moregamesParams = DALMELIO.MiniJSON.jsonDecode(config) as Hashtable;

        // The config must hold a "MoreGamesList" array; an empty array gives zero entries, and
        // UpdateScrollListView then only clears the old rows.
        moregamesList = moregamesParams["MoreGamesList"] as System.Collections.ArrayList;
        currentMoreGamesData = new MoreGamesData[moregamesList.Count];

        for (int i = 0; i < moregamesList.Count; i++) {
            currentMoreGameParams = moregamesList[i] as Hashtable;

            // Every entry must carry all seven keys; "game_ico_from_res" goes through bool.Parse,
            // so it must read true or false in any letter case.
            currentMoreGamesData[i] = new MoreGamesData(
                currentMoreGameParams["game_ico_url"].ToString(),
                bool.Parse(currentMoreGameParams["game_ico_from_res"].ToString()),
                currentMoreGameParams["game_name"].ToString(),
                currentMoreGameParams["game_url_market"].ToString(),
                currentMoreGameParams["game_url_market_utm_source"].ToString(),
                currentMoreGameParams["game_url_market_utm_medium"].ToString(),
                currentMoreGameParams["game_url_appstore"].ToString()
            );
        }

        // The rows of an earlier load are replaced, so loading twice leaves no duplicate rows.
        UpdateScrollListView();
    }

    public void LoadData() {
        // Hands the string overload of LoadData to SecureConfigHelper.getConfig as the callback
        // for the "sc-more-games" config.
        SecureConfigHelper.getConfig("sc-more-games", LoadData);
    }

    /// <summary>
    /// The remote text wins only when it has a "Version" strictly greater than the bundled one:
    /// remote 3 against bundled 2 returns config, while 2 against 2, or no Version at all, returns
    /// the bundled text. The bundled asset must itself carry "Version".
    /// </summary>
    private string CheckVersion(string config) {
        Hashtable moregamesParams = DALMELIO.MiniJSON.jsonDecode(config) as Hashtable;
        Hashtable moreGamesData_Temp = DALMELIO.MiniJSON.jsonDecode(moreGamesData.text) as Hashtable;

        if (!moregamesParams.ContainsKey("Version")) {
            return moreGamesData.text;
        }

        if (int.Parse(moregamesParams["Version"].ToString()) > int.Parse(moreGamesData_Temp["Version"].ToString())) {
            return config;
        }
        return moreGamesData.text;
    }

    public void UpdateScrollListView() {
        // The template's height is the vertical step between clones.
        float offset = MoreGamesContentObject.GetComponent<RectTransform>().sizeDelta.y;

        // The template is skipped so it stays available for cloning; Destroy only takes effect
        // after the current frame's update, so removing children while iterating the transform
        // does not disturb the loop.
        foreach (Transform oldItem in MoreGamesListContent) {
            if (oldItem != MoreGamesContentObject) {
                Destroy(oldItem.gameObject);
            }
        }

        for (int i = 0; i < currentMoreGamesData.Length; i++) {

            Transform item = Instantiate(MoreGamesContentObject) as Transform;
            item.SetParent(MoreGamesListContent);
            // SetParent keeps world scale by default, so local scale is reset to one to match the
            // template.
            item.localScale = Vector3.one;

            RectTransform rt = item.GetComponent<RectTransform>();
            rt.anchoredPosition = MoreGamesContentObject.localPosition;
            // Each copy moves down by the template height per index; for example with height 200
            // the item at index 3 sits 600 units below the template.
            rt.anchoredPosition -= new Vector2(0, offset * i);

            MoreGamesView itemConfig = item.GetComponent<MoreGamesView>();

            itemConfig.ApplyParameters(
                currentMoreGamesData[i].IsFromResource,
                currentMoreGamesData[i].ImageURL,
                currentMoreGamesData[i].GameName,
                currentMoreGamesData[i].GameMarketURL);
        }
    }

    private void DeviceChange_OnResolutionChange(Vector2 obj) {
        // A resolution wider than tall counts as landscape, so 1920x1080 gives true; a square
        // resolution is treated as portrait.
        UpdateScrollListMode(obj.x > obj.y);
    }

    private void DeviceChange_OnOrientationChange(ScreenOrientation obj) {
        switch (obj) {
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                UpdateScrollListMode(false);
                break;
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
            // Any other orientation value, including unknown ones, is treated as landscape.
            default:
                UpdateScrollListMode(true);
                break;
        }
    }

    /// <summary>
    /// Portrait shrinks the list content to 80 percent and landscape restores full scale; both
    /// modes set x to 0 and keep the current y.
    /// </summary>
    private void UpdateScrollListMode(bool isLandscape) {
        if (isLandscape) {
            MoreGamesListContent.localScale = Vector2.one;
            _moregamesListRectTransform.anchoredPosition = new Vector2(0f, _moregamesListRectTransform.anchoredPosition.y);
        } else {
            MoreGamesListContent.localScale = new Vector2(0.8f, 0.8f);
            _moregamesListRectTransform.anchoredPosition = new Vector2(0f, _moregamesListRectTransform.anchoredPosition.y);
        }
    }
}
