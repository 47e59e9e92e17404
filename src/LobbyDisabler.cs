/*
 * On each scene load, deactivates Target inside the lobby scene and activates it elsewhere;
 * DisableOutOfLobby reverses this.
 */
using UnityEngine;

public class LobbyDisabler : MonoBehaviour {

	[SerializeField]
	private GameObject Target;

	[Tooltip("Set to disable outside the lobby instead of inside the lobby")]
	[SerializeField]
	private bool DisableOutOfLobby = false;

	private void OnLevelWasLoaded(int level) {
		if ((Application.loadedLevelName == Lobby.SCENE_NAME) != DisableOutOfLobby) {
			Target.SetActive(false);
		} else {
			Target.SetActive(true);
		}
	}
}
