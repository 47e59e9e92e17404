/*
 * Shows this dialog whenever a spin fails for lack of credits; it subscribes in Awake, starts
 * hidden, and unsubscribes when destroyed.
 */
using UnityEngine;

public class InsufficientCreditsDialog : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Slot.OnSpinInsufficentCredits += this.CheckShow;
        this.gameObject.SetActive(false); //hide the dialogs
    }

    void OnDestroy ()
    {
        Slot.OnSpinInsufficentCredits -= this.CheckShow;
    }

    void CheckShow ()
    {
        DialogInterface dlgInterface = (DialogInterface) this.GetComponent(typeof(DialogInterface));
        dlgInterface.Show();
    }
}
