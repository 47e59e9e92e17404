// Stand-in for UnityEngine.Application: the data folder (setting CASINO_DATA), the old LoadLevel calls
// (routed to the scene loader), OpenURL (logged) and targetFrameRate.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("CASINO_DATA");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Path.GetTempPath(), "casino-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		public static bool isLoadingLevel
		{
			get { return Engine.IsLoading; }
		}

		public static string loadedLevelName
		{
			get { return Engine.SceneName(Engine.ActiveSceneIndex); }
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(Engine.SceneIndex(name), name, false);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.RequestLoad(Engine.SceneIndex(name), name, true);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

}
