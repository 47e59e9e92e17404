using UnityEngine;

/// <summary>
/// Shows the player's level, refreshed every frame.
/// </summary>
[RequireComponent(typeof(TextContainer))]
public class LevelDisplayMediator : MonoBehaviour {

    private TextContainer text;

    // Use this for initialization
    void Start () {
        text = this.GetComponent<TextContainer>();
    }
	
	// Update is called once per frame
	void Update () {
        if (text != null)
        {
            text.SetText(ExpManager.Level.ToString());
        }
    }
}
