/*
 * Requires a DialogInterface on the same object; the private method logs an error and then hides
 * that dialog.
 */
using UnityEngine;

[RequireComponent(typeof(DialogInterface))]
public class BustoutCheck : MonoBehaviour 
{

	/// <summary>
	/// DO NOT USE!!!!
	/// </summary>
	private void CheckBustout() {
		Debug.LogError("This should not be used");
		DialogInterface popup = GetComponent<DialogInterface>();
		popup.Hide();
	}
}
