using UnityEngine;
using PRSVault.Unity.Data;

public class GetCoinsHUDButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClicked() {
        // The store stays closed during free spins.
        if (Slot.Instance.FreeSpinInProgress) {
            return;
        }

        PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
    }
}
