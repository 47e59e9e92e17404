// Stand-in for UnityEngine.TextAsset and Resources: text assets hold their text; Resources.Load
// answers with the assets that the host registers by path.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		static Resources()
		{
			Engine.Resetting += assets.Clear;
		}

		/// <summary>Host-facing: makes Resources.Load(path) find the asset.</summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset as T : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}
}
