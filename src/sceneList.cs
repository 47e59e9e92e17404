/// <summary>
/// Lists the scene names the game accepts. IsSceneValid does an exact, case-sensitive linear match
/// against them.
/// </summary>
public static class SceneList 
{
	public static readonly string[] sceneList = {"preloading_scene", "loading_scene", "lobby_scene", "FTUE_scene", "BlackJack", "SuperSevens", "GameLoadingScene"};

	public static bool IsSceneValid(string sceneName)
	{
		for(int i = 0; i < sceneList.Length; ++i)
		{
			if(sceneName == sceneList[i])
			{
				return true;
			}
		}
		return false;
	}
}
