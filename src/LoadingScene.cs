/*
 * Drives the first scene. Awake creates the persistent data manager and lobby camera if they are
 * missing. Start spawns the spin wheel, marks scene progress as full and starts loading the bundle
 * definitions. Each frame, Update lets the first-play spin and then the intro take priority. After
 * that it starts the lobby bundle download once and loads the lobby when the wheel is off and the
 * bundle has loaded. The two callbacks report download progress or show a network error.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
	[SerializeField]
	private tk2dUIProgressBar ProgressBar;

	[SerializeField]
	private GameObject BigSpinPrefab;

	[SerializeField]
	private GameObject persistentDataManagerPrefab;

	[SerializeField]
	private GameObject LobbyCameraPrefab;

	[SerializeField]
	private GameObject FTUEIntroPrefab;

	public static readonly string SCENE_NAME = "loading_scene";

	private GameObject FTUEIntroObj;

	private bool m_bWaitingToLoadLobby = true;

	private void Awake()
	{
		DebugTimingTracker.AddTime("LoadingScene.Awake()");
		if (PersistentDataManager.Instance == null && persistentDataManagerPrefab != null)
		{
			UnityEngine.Object.Instantiate(persistentDataManagerPrefab);
		}
		if (LobbyCameraManager.Instance == null && LobbyCameraPrefab != null)
		{
			UnityEngine.Object.Instantiate(LobbyCameraPrefab);
		}
	}

	private void Start()
	{
		UnityEngine.Object.Instantiate(BigSpinPrefab);
		LoadingProgressBarData.LoadingSceneProgress = 1f;
		BundleDefinitionManager.Init(null);
	}

	private void Update()
	{
		// A new player's first-play spin comes first (the missing BigSpinWatcher's part), then the
		// intro once the wheel is off.
		PersistentDataManager.FTUEStates ftue = PersistentDataManager.GetFTUEState();
		if (ftue < PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE || (ftue == PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE && !BigSpinDataModel.BigSpinIsOff))
		{
			// DoFTUESpin is true only before BIG_SPIN_COMPLETE. Once the spin is complete but the
			// wheel is not yet off, it is set to false while Update keeps waiting.
			BigSpinDataModel.DoFTUESpin = ftue < PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE;
			return;
		}
		if (PersistentDataManager.GetFTUEState() == PersistentDataManager.FTUEStates.READY_FOR_FTUE)
		{
			// The null check keeps the intro from being created more than once. Without a prefab,
			// the first-play flow is marked complete, and a later frame moves on to the lobby
			// path.
			if (FTUEIntroObj == null)
			{
				if (FTUEIntroPrefab != null)
				{
					FTUEIntroObj = UnityEngine.Object.Instantiate(FTUEIntroPrefab);
					UnityEngine.Object.DontDestroyOnLoad(FTUEIntroObj);
					SceneManager.LoadScene("SuperSevens");
				}
				else
				{
					PersistentDataManager.SetFTUEState(PersistentDataManager.FTUEStates.FTUE_COMPLETE);
				}
			}
			return;
		}
		// Waits for the bundle definitions and for no network error being on screen.
		if (BundleDefinitionManager.ready && m_bWaitingToLoadLobby && !PersistentDataManager.NetworkErrorDisplayed())
		{
			LobbyBundleHelper.loadAssetBundleAsync(BundleDefinitionManager.LobbyDefinition.URL, BundleDefinitionManager.LobbyDefinition.Version, onLobbyComplete, onLobbyProgress);
			// Cleared so the bundle download starts only once; from now on the bundle counts too.
			m_bWaitingToLoadLobby = false;
			LoadingProgressBarData.LoadingSpin = false;
		}
		// Checked every frame and separately from the download step, so the lobby loads only when
		// the wheel animation is off and the lobby bundle has loaded.
		if (BigSpinDataModel.CurrentAnimationStateHash == BigSpinAnimationStateHashes.STATE_OFF && LobbyBundleHelper.BundleLoaded(BundleDefinitionManager.LobbyDefinition.URL))
		{
			SceneManager.LoadScene(Lobby.SCENE_NAME);
			DebugTimingTracker.AddTime("LoadingScene.Update() - Begin Loading lobby_scene");
		}
		if (ProgressBar != null)
		{
			ProgressBar.Value = LoadingProgressBarData.GetProgress();
		}
	}

	private void onLobbyComplete(AssetBundle bundle)
	{
		// A null bundle means the download failed, so the bar is not moved to full and a network
		// error is shown instead.
		if (bundle != null)
		{
			LoadingProgressBarData.LobbyBundleProgress = 1f;
		}
		else
		{
			PersistentDataManager.DisplayNetworkError();
		}
	}

	private void onLobbyProgress(float progress)
	{
		LoadingProgressBarData.LobbyBundleProgress = progress;
	}

	private void OnDestroy()
	{
		if (PersistentDataManager.PreLobbyLoadingScreen != null)
		{
			UnityEngine.Object.Destroy(PersistentDataManager.PreLobbyLoadingScreen);
			PersistentDataManager.PreLobbyLoadingScreen = null;
		}
	}
}
