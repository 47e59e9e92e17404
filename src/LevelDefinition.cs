/*
 * Describes one game level as a scene bundle plus extra bundles, and tracks how many of them are
 * in the local cache. The cached count is computed lazily: it is reset on each progress report and
 * recomputed when a download ends, so AllBundlesCached and GetProgress follow the cache. CacheSlot
 * starts a download, and LoadScene loads the level only once every bundle is cached.
 */
using System;
using System.Collections.Generic;
using PRSVault.Network;
using UnityEngine;

public class LevelDefinition
{
    public BundleDefinition sceneBundleDef;
    public List<BundleDefinition> bundleDefs = new List<BundleDefinition>();
    public string name;
    public string displayName { get; set; }
    private string _category = "slot";
    public string category
    {
        get { return _category; }
        set { _category = value; }
    }

    /// <summary>
    /// A value of -1 marks the count as stale; loadedBundles recomputes it on the next read.
    /// </summary>
    private int _loadedBundles = -1;
    public int totalBundles
    {
        get
        {
            // The scene bundle counts as one, on top of the extra bundles.
            return 1 + bundleDefs.Count;
        }
    }

    public int loadedBundles
    {
        get
        {
            if (_loadedBundles == -1)
                _loadedBundles = CheckCache();
            return _loadedBundles;
        }
    }

    public bool downloading { get; private set; }

    public bool AllBundlesCached
    {
        get { 
            return loadedBundles == totalBundles; 
        }
    }

    int CheckCache()
    {
        int bundles = 0;
        if (Caching.IsVersionCached(sceneBundleDef.URL, sceneBundleDef.Version))
        {
            bundles++;
        }
        foreach (BundleDefinition bundleDef in bundleDefs)
        {
            if (Caching.IsVersionCached(bundleDef.URL, bundleDef.Version))
            {
                bundles++;
            }
        }

        return bundles;
    }

    float curProgress = 0;
    void progressCallback(float progress)
    {
        // A report of 1 or more is stored as 0, so a finished bundle is counted only through the
        // recomputed loadedBundles.
        curProgress = progress >= 1 ? 0 : progress;
        MarkDirty();
    }

    void doneCallback()
    {
        _loadedBundles = CheckCache();
        downloading = false;
    }

    public float GetProgress()
    {
        // For example, 2 of 4 bundles cached with the current one half done gives (2 + 0.5) / 4 =
        // 0.625.
        return (loadedBundles + curProgress) / (totalBundles);
    }

    public void CacheSlot()
    {
        downloading = true;
        AssetBundleManager.CacheLevel(this, progressCallback, doneCallback);
    }

    public void LoadScene()
    {
        if (!AllBundlesCached)
        {
            Debug.LogFormat("Slot {0} not cached, downloading to cache", name);
            CacheSlot();
            return;
        }

        AssetBundleManager.LoadLevel(this, OnLoadComplete);
    }

    private static Boolean loading = false;
    private void OnLoadComplete()
    {
        Debug.LogFormat("loading scene: {0}", name);
        PersistentObjects.LoadLevel(name, true);
    }

    public void MarkDirty()
    {
        _loadedBundles = -1;
    }
}
