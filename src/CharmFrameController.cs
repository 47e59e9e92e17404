/*
 * After each scene load, shows the upper frame in the lobby, blackjack and video poker scenes and
 * the lower frame in every other scene. The lobby name must match exactly, while the other two
 * ignore case.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharmFrameController : MonoBehaviour {

	[SerializeField] private GameObject UpperFrame;
	[SerializeField] private GameObject LowerFrame;
	
	private void OnLevelWasLoaded(int level) {
		string scene_name = SceneManager.GetActiveScene().name;
		
		if (scene_name == Lobby.SCENE_NAME || scene_name.ToLower() == "blackjack" || scene_name.ToLower() == "videopoker") {
			UpperFrame.SetActive(true);
			LowerFrame.SetActive(false);
		}
		else {
			UpperFrame.SetActive(false);
			LowerFrame.SetActive(true);
		}
	}
}
