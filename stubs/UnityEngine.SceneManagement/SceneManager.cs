// Stand-in for UnityEngine.SceneManagement: scenes are the build actions that the host registers
// with Engine.RegisterScene; loading happens at the end of the frame (see Engine).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int index;
		internal string sceneName;

		public string name
		{
			get { return sceneName; }
		}

		public int buildIndex
		{
			get { return index; }
		}

	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { index = Engine.ActiveSceneIndex, sceneName = Engine.SceneName(Engine.ActiveSceneIndex) };
		}

		public static void LoadScene(string sceneName)
		{
			Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, false);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex, false);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.RequestLoad(Engine.SceneIndex(sceneName), sceneName, true);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return Engine.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex, true);
		}
	}
}
