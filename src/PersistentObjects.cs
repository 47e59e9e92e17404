/*
 * Keeps one scene-surviving object that hands out shared dialogs, the HUD overlay and a lazily
 * built loading screen, and flies chip and experience pickups along splines toward their counters.
 * Awake registers the first instance as Instance, and static helpers such as GetSceneLoadingScreen
 * and LoadLevel go through it. The static LoadLevel raises a flag that OnLevelWasLoaded clears
 * once the new scene is in. Pausing the app schedules Android local notifications for free chips,
 * the daily spin and owned charms, and resuming cancels them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PersistentObjects : MonoBehaviour
{
	[SerializeField]
	private IAPDialog iapDialog;

	[SerializeField]
	private DialogInterface SettingsDialog;

	[SerializeField]
	private DialogInterface ProfileDialog;

	[SerializeField]
	private GameObject HudOverlay;

	[SerializeField]
	private GameObject BuyBigSpinPrefab;

	/// <summary>
	/// Variant handed from one scene to the next; GetCurrentGameVariant clears it, so it can be
	/// read only once.
	/// </summary>
	private int CurrentGameVariant;

	[SerializeField]
	private GameObject SceneLoadingScreenPrefab;

	/// <summary>
	/// Created on first request and parented under Instance, so it lasts as long as the persistent
	/// object.
	/// </summary>
	private static GameObject SceneLoadingScreen;

	[SerializeField]
	private GameObject ExpPrefab;

	[SerializeField]
	private List<Transform> ExpControlPoints;

	[SerializeField]
	private float ExpPerPrefab = 2f;

	[SerializeField]
	private float ExpPrefabPositionFuzz;

	[SerializeField]
	private int MaxEXPPrefabs = 20;

	[SerializeField]
	private float ExpPrefabFlightTime = 0.75f;

	[SerializeField]
	private float ExpPrefabSpawnDelay = 1f;

	[SerializeField]
	private GameObject ChipPrefab;

	[SerializeField]
	private List<Transform> ChipControlPoints;

	[SerializeField]
	private float ChipsPerPrefab = 100f;

	[SerializeField]
	private float ChipPrefabPositionFuzz;

	[SerializeField]
	private int MaxChipPrefabs = 20;

	[SerializeField]
	private float ChipPrefabFlightTime = 0.75f;

	[SerializeField]
	private float ChipPrefabSpawnDelay = 1f;

	[SerializeField]
	private Animator BalanceAnimator;

	/// <summary>
	/// -1 means not computed yet; the "play" hash is computed on the first balance animation and
	/// reused after that.
	/// </summary>
	private int _balancePlayHash = -1;

	private AndroidJavaObject alarmJavaObj;

	private const string LocalNotificationResource = "LocalNotification";

	private const int NOTIFICATION_ID = 102216;

	private const int SPIN_NOTIFICATION_ID = 102217;

	private const int CHARM_NOTIFICATION_ID = 102218;

	/// <summary>
	/// Static so that LoadLevel, a static method, can tell OnLevelWasLoaded that the loading screen
	/// must be completed.
	/// </summary>
	private static bool showingSceneLoadingScreen;

	private static string devURL = "http://203.0.113.10:8000";

	public static PersistentObjects Instance { get; private set; }

	public void SetCurrentVariant(int variant)
	{
		CurrentGameVariant = variant;
	}

	/// <summary>
	/// Read-and-clear: a second call without a new SetCurrentVariant returns 0.
	/// </summary>
	public int GetCurrentGameVariant()
	{
		int result = CurrentGameVariant;
		CurrentGameVariant = 0;
		return result;
	}

	public void SpawnExpPrefabs(Vector3 position, int amount)
	{
		StartCoroutine(SpawnPrefabsCr(position, amount, ExpPrefab, ExpControlPoints, ExpPrefabSpawnDelay, ExpPrefabPositionFuzz, ExpPrefabFlightTime, ExpPerPrefab, MaxEXPPrefabs));
	}

	public void SpawnChipPrefabs(Vector3 position, int amount)
	{
		// Chips pass PlayBalanceAnimation, so the balance pulses as each chip lands; experience
		// pickups pass no callback.
		StartCoroutine(SpawnPrefabsCr(position, amount, ChipPrefab, ChipControlPoints, ChipPrefabSpawnDelay, ChipPrefabPositionFuzz, ChipPrefabFlightTime, ChipsPerPrefab, MaxChipPrefabs, PlayBalanceAnimation));
	}

	private void PlayBalanceAnimation()
	{
		if (_balancePlayHash == -1)
		{
			_balancePlayHash = Animator.StringToHash("play");
		}
		BalanceAnimator.SetTrigger(_balancePlayHash);
	}

	/// <summary>
	/// Spawns a capped number of copies of prefab, one per delay step, each flying from position
	/// through the control points within flightTime.
	/// </summary>
	private IEnumerator SpawnPrefabsCr(Vector3 position, int amount, GameObject prefab, List<Transform> ControlPoints, float spawnDelay, float positionFuzz, float flightTime, float amountPerPrefab, int maxPrefabs, Action OnPrefabDestroyed = null)
	{
		// The start point and every control point share z = -18, so the whole path lies in one
		// depth plane.
		position.z = -18f;
		List<Vector3> points = new List<Vector3>();
		points.Add(position);
		foreach (Transform cp in ControlPoints)
		{
			Vector3 cpPos = cp.position;
			cpPos.z = position.z;
			points.Add(cpPos);
		}
		// Example: 250 chips at 100 per prefab gives CeilToInt(2.5) = 3, under the cap of 20, so 3
		// chips fly.
		int numberOfPrefabs = Mathf.Min(Mathf.CeilToInt((float)amount / amountPerPrefab), maxPrefabs);
		// Spreads the spawns across spawnDelay, e.g. 1 s / 3 = 0.33 s apart; with an amount of 0
		// the count is 0 and the loop never runs.
		float baseDelay = spawnDelay / (float)numberOfPrefabs;
		for (int i = 0; i < numberOfPrefabs; i++)
		{
			GameObject inst = UnityEngine.Object.Instantiate(prefab);
			List<Vector3> fuzzedPoints = new List<Vector3>(points);
			// Stops before the last point, so every copy starts and bends at a jittered spot but
			// lands on the same final control point.
			for (int j = 0; j < fuzzedPoints.Count - 1; j++)
			{
				Vector3 tmp = fuzzedPoints[j];
				tmp.x += UnityEngine.Random.Range(0f - positionFuzz, positionFuzz);
				tmp.y += UnityEngine.Random.Range(0f - positionFuzz, positionFuzz);
				fuzzedPoints[j] = tmp;
			}
			inst.transform.position = fuzzedPoints[0];
			GoTweenConfig tweenConf = new GoTweenConfig();
			tweenConf.positionPath(new GoSpline(fuzzedPoints));
			// The caller's callback runs before the outro trigger, once for each copy as it lands.
			tweenConf.onComplete(delegate(AbstractGoTween obj)
			{
				if (OnPrefabDestroyed != null)
				{
					OnPrefabDestroyed();
				}
				OnPrefabTweenDone(obj);
			});
			Go.to(inst.transform, flightTime, tweenConf);
			yield return new WaitForSeconds(baseDelay);
		}
	}

	/// <summary>
	/// Does not destroy the instance; it only sends StartOutro to the Animator on the tween's
	/// target object.
	/// </summary>
	private static void OnPrefabTweenDone(AbstractGoTween tween)
	{
		GoTween goTween = tween as GoTween;
		if (goTween != null)
		{
			Transform transform = goTween.target as Transform;
			if (transform != null)
			{
				Animator component = transform.gameObject.GetComponent<Animator>();
				component.SetTrigger("StartOutro");
			}
		}
	}

	public IAPDialog GetIAPDialog()
	{
		return iapDialog;
	}

	public DialogInterface GetSettingsDialog()
	{
		return SettingsDialog;
	}

	public DialogInterface GetProfileDialog()
	{
		return ProfileDialog;
	}

	public GameObject GetHudOverlay()
	{
		return HudOverlay;
	}

	public GameObject GetBuyBigSpinPrefab()
	{
		return BuyBigSpinPrefab;
	}

	public VideoAdManager GetVideoAdManager()
	{
		return base.gameObject.GetComponent<VideoAdManager>();
	}

	/// <summary>
	/// The first call instantiates the prefab through Instance, so Awake must already have run.
	/// </summary>
	public static LoadingScreen GetSceneLoadingScreen()
	{
		if (SceneLoadingScreen == null)
		{
			SceneLoadingScreen = UnityEngine.Object.Instantiate(Instance.SceneLoadingScreenPrefab);
			SceneLoadingScreen.SetParent(Instance.transform);
		}
		return SceneLoadingScreen.GetComponent<LoadingScreen>();
	}

	/// <summary>
	/// pauseStatus true leads to UpdateLocalNotifications(false), which schedules reminders;
	/// resuming cancels them.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("PAUSE/UNPAUSE");
		UpdateLocalNotifications(!pauseStatus);
	}

	/// <summary>
	/// The Java receiver object is created on first use and then reused for every cancel and
	/// schedule call.
	/// </summary>
	private AndroidJavaObject AlarmJavaObj
	{
		get
		{
			if (alarmJavaObj != null)
			{
				return alarmJavaObj;
			}
			alarmJavaObj = new AndroidJavaObject("com.macaronics.notification.AlarmReceiver");
			return alarmJavaObj;
		}
	}

	/// <summary>
	/// On focus (true) it only cancels. Otherwise, unless the player turned notifications off, it
	/// schedules up to three kinds of reminders, each with its own id.
	/// </summary>
	private void UpdateLocalNotifications(bool focusState)
	{
		if (focusState)
		{
			CancelLocalNotifications();
			return;
		}
		// The key defaults to 1, so a missing setting counts as enabled.
		if (PlayerPrefs.GetInt("localnotifications_enabled", 1) != 1)
		{
			return;
		}
		TimeSpan timeForFreeChips = GetTimeForFreeChips();
		// Waits of one second or less are skipped, so an already available video schedules
		// nothing.
		if (timeForFreeChips.TotalSeconds > 1.0)
		{
			string text = "Your free bonus chips are now available!";
			SetLocalNotification(text, (int)timeForFreeChips.TotalSeconds, 102216);
		}
		// Starts at a full day (86400 s); the subtraction below applies only when server data
		// gives the last reward time.
		int num = (int)TimeSpan.FromDays(1.0).TotalSeconds;
		string blobID = SaveDataKeys.BlobID;
		bool flag = PersistentDataManager.BlobUpdatedFromServer(blobID);
		// Example: if the last reward was 20 h ago, 86400 - 72000 = 14400, so the reminder fires
		// in 4 h. If the blob was not refreshed from the server, the full day is used.
		if (flag && !BigSpinDataModel.DoDailySpin)
		{
			string blobString = PersistentDataManager.GetBlobString(blobID, SaveDataKeys.lastRewardKey, null);
			if (blobString != null)
			{
				DateTime dateTime = DateTime.Parse(blobString);
				TimeSpan timeSpan = DateTime.UtcNow - dateTime;
				num -= (int)timeSpan.TotalSeconds;
			}
			BigSpinDataModel.SaveDataFetched = true;
		}
		if (num > 1)
		{
			string text2 = "Your free daily spin is now available!";
			SetLocalNotification(text2, num, 102217);
		}
		int num2 = 0;
		string text3 = "Your {0} charm is now ready to use!";
		// The id is 102218 plus the charm's position in the enumeration, which counts unowned
		// charms too, so each charm's id depends only on its position in the list.
		foreach (KeyValuePair<string, Charm> charm in CharmManager.CharmList)
		{
			Charm value = charm.Value;
			if (value.Owned && value.SecondsUntilReady() > 1f)
			{
				SetLocalNotification(string.Format(text3, value.DisplayName), (int)value.SecondsUntilReady(), 102218 + num2);
			}
			num2++;
		}
	}

	public void CancelLocalNotifications()
	{
		AlarmJavaObj.CallStatic("removeAllNotifiations");
	}

	public void SetLocalNotification(string text, int time, int id = 0)
	{
		Debug.LogFormat("Scheduling Notification '{0}' for {1} seconds", new object[2] { text, time.ToString() });
		AlarmJavaObj.CallStatic("startAlarm", id, "Grand Slots", "Grand Slots", text, time);
	}

	private TimeSpan GetTimeForFreeChips()
	{
		VideoAdManager videoAdManager = Instance.GetVideoAdManager();
		if (videoAdManager != null)
		{
			int num = videoAdManager.SecondsUntilVideoAvailable("lobbyVideoAd");
			return TimeSpan.FromSeconds(num);
		}
		return TimeSpan.Zero;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Only the first instance registers and persists; a later one leaves Instance unchanged and is
	/// not marked DontDestroyOnLoad.
	/// </summary>
	private void Awake()
	{
		if (!(Instance != null))
		{
			Debug.LogFormat("UNITY GLOBAL UNIQUE DEVICE ID: {0}", new object[1] { SystemInfo.deviceUniqueIdentifier });
			Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			UnityEngine.Application.targetFrameRate = 60;
			// Writes the effective value back so the key exists for other readers such as the
			// settings toggle.
			PlayerPrefs.SetInt("localnotifications_enabled", PlayerPrefs.GetInt("localnotifications_enabled", 1));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Refuses to reload the current scene or to start while another load is running; banner ads
	/// are hidden before the switch.
	/// </summary>
	public static void LoadLevel(string levelName, bool showLoadingScreen = false)
	{
		Debug.LogFormat("Loading scene: {0}", new object[1] { levelName });
		if (UnityEngine.Application.loadedLevelName == levelName)
		{
			Debug.LogError("Error: Scene already loaded");
			return;
		}
		if (UnityEngine.Application.isLoadingLevel)
		{
			Debug.LogError("Error: level load in progress");
			return;
		}
		AdManager.Instance.HideBannerAds();
		if (showLoadingScreen)
		{
			showingSceneLoadingScreen = true;
			GetSceneLoadingScreen().Activate(1);
		}
		UnityEngine.Application.LoadLevel(levelName);
	}

	/// <summary>
	/// Completes the loading screen only when LoadLevel showed it.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		if (showingSceneLoadingScreen)
		{
			showingSceneLoadingScreen = false;
			GetSceneLoadingScreen().ConditionCompleted();
		}
	}

	/// <summary>
	/// Inserts "/" plus the escaped bundle version before the last slash, e.g. "a/b/file" becomes
	/// "a/b/&lt;version&gt;/file"; a URL without any slash is returned unchanged.
	/// </summary>
	public static string RedirectDevUrl(string url)
	{
		string text = url;
		int num = url.LastIndexOf('/');
		if (num > -1)
		{
			url = url.Insert(num, string.Format("/{0}", UnityEngine.WWW.EscapeURL(CurrentBundleVersion.version)));
			Debug.LogFormat("AssetBundleManager - redirect asset bundle: {0}, to {1}", new object[2] { text, url });
		}
		else
		{
			Debug.LogError("AssetBundleManager - Bad bundle url");
		}
		return url;
	}
}
