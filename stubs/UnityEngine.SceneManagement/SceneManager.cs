// Stand-in for UnityEngine.SceneManagement: scenes are the build actions that the host registers
// with Engine.RegisterScene; loading happens at the end of the frame (see Engine).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;

		public string name
		{
			get { return sceneName; }
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { sceneName = Engine.SceneName(Engine.ActiveSceneIndex) };
		}

		public static void LoadScene(string sceneName)
		{
			Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, false);
		}
	}
}
