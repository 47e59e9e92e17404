/*
 * Shows the assigned dialog whenever Open is called.
 */
using UnityEngine;

public class OpenDialog : MonoBehaviour {
	
	public DialogInterface dialog;
	
	public void Open()
	{
		dialog.Show();
	}
}
