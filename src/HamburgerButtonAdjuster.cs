using UnityEngine;

/// <summary>
/// Moves the button between its lobby height and the serialized slot height on each scene load.
/// </summary>
public class HamburgerButtonAdjuster : MonoBehaviour {

    private float LobbyHeight;
    [SerializeField] private float SlotHeight;

    void Start () {
        LobbyHeight = transform.localPosition.y;
    }

    void OnLevelWasLoaded(int level) {
        Vector3 newPos = transform.localPosition;
        // The lobby's build index is its place in SceneList; every other level uses SlotHeight.
        if (level == System.Array.IndexOf(SceneList.sceneList, Lobby.SCENE_NAME)) {
            newPos.y = LobbyHeight;
        } else {
            newPos.y = SlotHeight;
        }
        transform.localPosition = newPos;
    }
}
