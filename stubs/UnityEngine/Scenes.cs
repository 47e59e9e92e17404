// The scene part of the engine stand-in (not a Unity type): the host registers each scene as a build
// action; a load clears the objects not kept by DontDestroyOnLoad and builds the scene at frame end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int activeScene = -1;
		static int pendingScene = -1;
		static AsyncOperation pendingOp;

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		internal static int ActiveSceneIndex
		{
			get { return activeScene; }
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < scenes.Count ? scenes[index].Key : "";
		}

		internal static bool IsLoading
		{
			get { return pendingScene >= 0; }
		}

		internal static AsyncOperation RequestLoad(int index, string asked, bool async)
		{
			AsyncOperation op = new AsyncOperation();
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return async ? null : op;
			}
			pendingScene = index;
			pendingOp = async ? op : null;
			return op;
		}

		static void RunSceneLoad()
		{
			if (pendingScene < 0)
				return;
			AsyncOperation op = pendingOp;
			if (op is not null)
			{
				if (op.progressValue < 0.9f)
					op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
				if (op.progressValue < 0.9f - 0.0001f || !op.allowSceneActivation)
					return;
			}
			int index = pendingScene;
			pendingScene = -1;
			pendingOp = null;
			// as in Unity, an object made this frame has had its Start before the next scene loads
			StartPending(components.ToArray());
			LoadNow(index);
			if (op is not null)
				op.Finish();
		}

		static void LoadNow(int index)
		{
			foreach (GameObject go in RootObjects)
				if (!go.keepOnLoad && !go.destroyed)
					DestroyNow(go);
			activeScene = index;
			building = true;
			try
			{
				scenes[index].Value();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			finally
			{
				building = false;
			}
			List<Component> wake = new List<Component>(pendingWake);
			pendingWake.Clear();
			foreach (Component c in wake)
				WakeIfRunning(c);
			foreach (Component c in LiveBehaviours())
				if (c is MonoBehaviour)
					Call(c, Life.Of(c).OnLevelWasLoaded, index);
		}
	}
}
