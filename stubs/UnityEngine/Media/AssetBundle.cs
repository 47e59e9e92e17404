// Stand-ins for Unity's asset bundles, WWW downloads and the bundle cache: a URL's bundle is looked up
// among the bundles the host registers (a name and its assets); a download's progress rises to 1 over
// a few frames; an unknown URL fails with an error and no bundle. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();

		readonly Object[] assets;

		static AssetBundle()
		{
			Engine.Resetting += registered.Clear;
		}

		AssetBundle(string name, Object[] assets)
		{
			this.name = name;
			this.assets = assets;
		}

		/// <summary>Host-facing: a bundle served for this URL, or for any URL whose file name is urlOrName's.</summary>
		public static void Register(string urlOrName, params Object[] assets)
		{
			registered[urlOrName] = assets;
		}

		static string FileName(string url)
		{
			int q = url.IndexOfAny(new[] { '?', '#' });
			if (q >= 0)
				url = url.Substring(0, q);
			return url.Substring(url.LastIndexOf('/') + 1);
		}

		/// <summary>A new bundle object for the URL (exact match, then by file name), or null.</summary>
		internal static AssetBundle Open(string url)
		{
			Object[] found;
			if (url == null)
				return null;
			if (registered.TryGetValue(url, out found))
				return new AssetBundle(FileName(url), found);
			string file = FileName(url);
			foreach (KeyValuePair<string, Object[]> entry in registered)
				if (FileName(entry.Key) == file)
					return new AssetBundle(file, entry.Value);
			return null;
		}

		/// <summary>By the asset's name, or by a path whose file name without extension is it (any case).</summary>
		public Object LoadAsset(string name)
		{
			string wanted = Path.GetFileNameWithoutExtension(name);
			foreach (Object asset in assets)
				if (asset != null && string.Equals(asset.name, wanted, StringComparison.OrdinalIgnoreCase))
					return asset;
			return null;
		}

		/// <summary>The bundle is already in memory, so the request is done at once.</summary>
		public AssetBundleRequest LoadAssetAsync(string name)
		{
			AssetBundleRequest request = new AssetBundleRequest(LoadAsset(name));
			request.Finish();
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_Asset;

		internal AssetBundleRequest(Object asset)
		{
			m_Asset = asset;
		}

		public Object asset
		{
			get { return m_Asset; }
		}
	}

	/// <summary>A download; yield it in a coroutine to wait until it is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		const int FramesToLoad = 3;

		readonly string m_Url;
		readonly int startFrame;
		readonly int version;
		AssetBundle m_Bundle;
		bool opened;

		public WWW(string url) : this(url, -1)
		{
		}

		WWW(string url, int version)
		{
			m_Url = url;
			this.version = version;
			startFrame = Time.frameCount;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, version);
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		public float progress
		{
			get { return Math.Min(1f, (Time.frameCount - startFrame) / (float)FramesToLoad); }
		}

		public bool isDone
		{
			get
			{
				if (progress < 1f)
					return false;
				if (!opened)
				{
					opened = true;
					// Only the host's asset bundles are served; text, bytes and images have no source here.
					m_Bundle = AssetBundle.Open(m_Url);
					if (m_Bundle != null && version >= 0)
						Caching.Remember(m_Url, version);
				}
				return true;
			}
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public string error
		{
			get
			{
				if (!isDone)
					return null;
				return m_Bundle != null ? null : "404 Not Found";
			}
		}

		public AssetBundle assetBundle
		{
			get { return isDone ? m_Bundle : null; }
		}

		/// <summary>No image is ever downloaded, so the texture becomes Unity's 8x8 error picture.</summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.width = 8;
			texture.height = 8;
		}

		public void Dispose()
		{
		}
	}

	public static class Caching
	{
		static readonly HashSet<string> cached = new HashSet<string>();

		static Caching()
		{
			Engine.Resetting += cached.Clear;
		}

		internal static void Remember(string url, int version)
		{
			cached.Add(version + "|" + url);
		}

		public static bool IsVersionCached(string url, int version)
		{
			return cached.Contains(version + "|" + url);
		}
	}
}
