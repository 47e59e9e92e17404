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
        // Build index 0 is treated as the lobby; every other level uses SlotHeight.
        if (level == 0) {
            newPos.y = LobbyHeight;
        } else {
            newPos.y = SlotHeight;
        }
        transform.localPosition = newPos;
    }
}
