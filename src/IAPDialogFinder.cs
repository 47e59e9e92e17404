using UnityEngine;

public class IAPDialogFinder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Logs on every start so leftover instances in scenes get noticed.
        Debug.LogError("IAPDialogFinder is obsolete");
	}
}
