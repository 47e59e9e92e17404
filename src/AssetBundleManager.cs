using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads asset bundles into the cache (WWW.LoadFromCacheOrDownload) and keeps the loaded ones
/// by URL. A failed download hands on a null bundle. Setting ShouldCancel stops the caching and
/// loading of game bundles at their next frame.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	public static bool ShouldCancel { get; set; }

	private static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();

	private static AssetBundleManager s_instance;

	private static AssetBundleManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject obj = new GameObject("AssetBundleManager");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<AssetBundleManager>();
			}
			return s_instance;
		}
	}

	public static void loadAssetBundleAsync(string url, int version, Action<AssetBundle> doneCallback, Action<float> progressCallback)
	{
		Instance.StartCoroutine(Load(url, version, false, doneCallback, progressCallback));
	}

	/// <summary>
	/// Downloads the level's bundles that are not cached yet, one after another, without keeping
	/// them loaded. Progress is that of the bundle being downloaded.
	/// </summary>
	public static void CacheLevel(LevelDefinition level, Action<float> progressCallback, Action doneCallback)
	{
		Instance.StartCoroutine(CacheLevelCr(level, progressCallback, doneCallback));
	}

	/// <summary>
	/// Loads the level's scene bundle and its other bundles, then calls doneCallback so the scene
	/// can be loaded.
	/// </summary>
	public static void LoadLevel(LevelDefinition level, Action doneCallback)
	{
		Instance.StartCoroutine(LoadLevelCr(level, doneCallback));
	}

	private static IEnumerator CacheLevelCr(LevelDefinition level, Action<float> progressCallback, Action doneCallback)
	{
		foreach (BundleDefinition def in LevelBundles(level))
		{
			if (ShouldCancel)
			{
				break;
			}
			if (!Caching.IsVersionCached(def.URL, def.Version))
			{
				AssetBundle bundle = null;
				yield return Load(def.URL, def.Version, true, b => bundle = b, progressCallback);
				if (bundle == null)
				{
					break;
				}
				if (!s_loaded.ContainsValue(bundle))
				{
					bundle.Unload(false);
				}
			}
		}
		if (doneCallback != null)
		{
			doneCallback();
		}
	}

	private static IEnumerator LoadLevelCr(LevelDefinition level, Action doneCallback)
	{
		foreach (BundleDefinition def in LevelBundles(level))
		{
			AssetBundle bundle = null;
			yield return Load(def.URL, def.Version, true, b => bundle = b, null);
			if (bundle == null || ShouldCancel)
			{
				yield break;
			}
			s_loaded[def.URL] = bundle;
		}
		if (doneCallback != null)
		{
			doneCallback();
		}
	}

	private static IEnumerator Load(string url, int version, bool cancellable, Action<AssetBundle> doneCallback, Action<float> progressCallback)
	{
		AssetBundle bundle;
		if (s_loaded.TryGetValue(url, out bundle) && bundle != null)
		{
			if (progressCallback != null)
			{
				progressCallback(1f);
			}
			doneCallback(bundle);
			yield break;
		}

		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			while (!www.isDone)
			{
				if (cancellable && ShouldCancel)
				{
					doneCallback(null);
					yield break;
				}
				if (progressCallback != null)
				{
					progressCallback(www.progress);
				}
				yield return null;
			}
			if (www.error != null)
			{
				Debug.LogErrorFormat("AssetBundleManager: download of {0} failed: {1}", url, www.error);
				doneCallback(null);
				yield break;
			}
			if (progressCallback != null)
			{
				progressCallback(1f);
			}
			doneCallback(www.assetBundle);
		}
	}

	private static IEnumerable<BundleDefinition> LevelBundles(LevelDefinition level)
	{
		yield return level.sceneBundleDef;
		foreach (BundleDefinition def in level.bundleDefs)
		{
			yield return def;
		}
	}
}
