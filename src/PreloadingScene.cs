/*
 * First scene: makes sure the persistent data manager exists, then loads "loading_scene" in the
 * background while a progress bar shows overall loading progress.
 */
using UnityEngine;

public class PreloadingScene : MonoBehaviour
{
	public static readonly string SCENE_NAME = "preloading_scene";

	[SerializeField]
	private tk2dUIProgressBar ProgressBar;

	[SerializeField]
	private GameObject persistentDataManagerPrefab;

	[SerializeField]
	private GameObject PreLobbyLoadingScreen;

	private AsyncOperation m_asyncOpForLoadingLevel;

	private void Awake()
	{
		DebugTimingTracker.AddTime("PreloadingScene.Awake()");
		// The pre-lobby screen is kept across scene loads only when this scene creates the data
		// manager; either way it is handed to PersistentDataManager.
		if (PersistentDataManager.Instance == null && persistentDataManagerPrefab != null)
		{
			Object.Instantiate(persistentDataManagerPrefab);
			Object.DontDestroyOnLoad(PreLobbyLoadingScreen);
		}
		PersistentDataManager.PreLobbyLoadingScreen = PreLobbyLoadingScreen;
	}

	private void Start()
	{
		ProgressBar.Value = 0f;
	}

	private void Update()
	{
		// The null check makes sure the async load starts only once, and only when no other level
		// load is running.
		if (!UnityEngine.Application.isLoadingLevel && m_asyncOpForLoadingLevel == null)
		{
			m_asyncOpForLoadingLevel = UnityEngine.Application.LoadLevelAsync("loading_scene");
			DebugTimingTracker.AddTime("PreloadingScene.Update() - Begin Loading loading_scene");
		}
		if (m_asyncOpForLoadingLevel != null)
		{
			// The raw scene progress goes into the shared data, and the bar shows the combined
			// value from GetProgress rather than this number alone.
			LoadingProgressBarData.LoadingSceneProgress = m_asyncOpForLoadingLevel.progress;
		}
		if (ProgressBar != null)
		{
			ProgressBar.Value = LoadingProgressBarData.GetProgress();
		}
	}
}
