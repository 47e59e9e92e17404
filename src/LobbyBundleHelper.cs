/*
 * Loads lobby asset bundles through AssetBundleManager one at a time and caches each finished
 * bundle by URL. Static methods act on one hidden instance created on first use. That instance
 * holds the progress and completion listeners, the in-progress flag and the version of the current
 * load. A cached URL is answered at once, a second request for the URL being loaded joins its
 * listeners, and a request for any other URL during a load is refused. A failed load is retried
 * with the same URL and version until it succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyBundleHelper : MonoBehaviour {

    public bool LoadInProgress { get { return m_bLoadInProgress; } }
	/// <summary>
	/// Keeps the last requested URL after its load ends.
	/// </summary>
	static public string LoadingURL {get {return m_sLoadingURL;}}

    private int m_iVersion = -1;

	static public bool BundleLoaded(string bundleUrl)
	{
		if (bundleUrl == null)
		{
			return false;
		}

		// An entry whose bundle now compares equal to null, as an unloaded Unity object does, is
		// removed so that URL gets loaded again.
		if (LoadedAssetBundles.ContainsKey(bundleUrl))
		{
			// make sure the AB is still valid
			if (LoadedAssetBundles[bundleUrl] != null)
			{
				return true;
			}
			else
			{
				LoadedAssetBundles.Remove(bundleUrl);
			}
		}

		return false;
	}

	// Returns true if loaded cached or if loading in the background, otherwise false
	static public bool loadAssetBundleAsync(string url, int version, Action<AssetBundle> doneCallback = null, Action<float> progressCallback = null)
	{
		// The cache is keyed by URL only, so the version is ignored for a cached bundle, and
		// doneCallback runs before this method returns.
		if (BundleLoaded(url))
		{
			Debug.Log("Bundle already loaded");
			if (doneCallback != null)
			{
				doneCallback(LoadedAssetBundles[url]);
			}
			return true;
		}

		if (Instance.m_bLoadInProgress)
		{
			if (m_sLoadingURL == url)
			{
				Debug.Log("Load already in progress");
				// Joining callers skip the null and duplicate checks of the Add methods; null
				// entries are skipped when listeners are called.
				Instance.m_lProgressListeners.Add(progressCallback);
				Instance.m_lCompletionListeners.Add(doneCallback);
				return true;
			}

			// Only one bundle loads at a time; this caller gets false and its callbacks are never
			// registered.
			Debug.LogError("Already loading another bundle");
			return false;
		}
			
		Instance.m_bLoadInProgress = true;
        AddProgressListener(progressCallback);
        AddCompletionListener(doneCallback);
        // Kept so LoadingComplete can retry with the same version.
        Instance.m_iVersion = version;

		m_sLoadingURL = url;

		Debug.LogFormat("Start Loading Asset Bundle: {0}", m_sLoadingURL);

        AssetBundleManager.loadAssetBundleAsync(url, version, LoadingComplete, LoadingProgress);

		return true;
	}

    static void LoadingComplete(AssetBundle bundle)
    {
        // Listeners get the result even when it is null, and they are kept after a failure so they
        // are called again by the retry. A success is cached and ends the load before they hear of
        // it, so a listener may ask for this bundle or another one.
        List<Action<AssetBundle>> listeners = new List<Action<AssetBundle>>(Instance.m_lCompletionListeners);
        if (bundle != null)
        {
            Debug.LogFormat("Finished Loading Asset Bundle: {0}\n{1}", m_sLoadingURL, bundle);
            if (!LoadedAssetBundles.ContainsKey(m_sLoadingURL))
            {
                LoadedAssetBundles.Add(m_sLoadingURL, bundle);
            }
            Instance.m_lProgressListeners.Clear();
            Instance.m_lCompletionListeners.Clear();
            Instance.m_bLoadInProgress = false;
        }

        foreach (Action<AssetBundle> listener in listeners)
        {
            if (listener != null)
            {
                listener(bundle);
            }
        }

        if (bundle == null)
        {
            PersistentDataManager.DisplayNetworkError();
            // m_bLoadInProgress stays true during the retry, so requests for other URLs keep being
            // refused.
            AssetBundleManager.loadAssetBundleAsync(m_sLoadingURL, Instance.m_iVersion, LoadingComplete, LoadingProgress);
            return;
        }
    }

    static void LoadingProgress(float progress)
    {
        foreach (Action<float> listener in Instance.m_lProgressListeners)
        {
            if (listener != null)
            {
                listener(progress);
            }
        }
    }

    public static bool AddProgressListener(Action<float> listener)
    {
        if (listener != null && !Instance.m_lProgressListeners.Contains(listener))
        {
            Instance.m_lProgressListeners.Add(listener);
            return true;
        }
        return false;
    }

    public static bool RemoveProgressListener(Action<float> listener)
    {
       // Removes one occurrence and returns false if the listener was not registered.
       return Instance.m_lProgressListeners.Remove(listener);
    }

    static bool AddCompletionListener(Action<AssetBundle> listener)
    {
        if (listener != null && !Instance.m_lCompletionListeners.Contains(listener))
        {
            Instance.m_lCompletionListeners.Add(listener);
            return true;
        }
        return false;
    }

    public static bool RemoveCompletionListener(Action<AssetBundle> listener)
    {
        return Instance.m_lCompletionListeners.Remove(listener);
    }

    static LobbyBundleHelper _instance = null;
    static LobbyBundleHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				// Created on first use as a plain object that survives scene loads with its listeners.
				GameObject realihelper = new GameObject("LobbyBundleHelper");
				DontDestroyOnLoad(realihelper);
				_instance = realihelper.AddComponent<LobbyBundleHelper>();
                _instance.m_lProgressListeners = new List<Action<float>>();
                _instance.m_lCompletionListeners = new List<Action<AssetBundle>>();
            }

			return _instance;
		}
	}

    /// <summary>
    /// Static, like the hidden helper object that survives scene loads, so cached bundles stay
    /// available after a scene change.
    /// </summary>
    static Dictionary<string, UnityEngine.AssetBundle> _vLoadedAssetBundles;
    static Dictionary<string, UnityEngine.AssetBundle> LoadedAssetBundles
    {
        get
        {
            if (_vLoadedAssetBundles == null)
            {
                _vLoadedAssetBundles = new Dictionary<string, UnityEngine.AssetBundle>();
            }

            return _vLoadedAssetBundles;
        }
    }

    List<Action<float>> m_lProgressListeners;
    List<Action<AssetBundle>> m_lCompletionListeners;

    bool m_bLoadInProgress;
    static string m_sLoadingURL;
}
