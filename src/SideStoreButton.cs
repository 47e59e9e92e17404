/*
 * Tags the next chip store opening as coming from the side button.
 */
using UnityEngine;

public class SideStoreButton : MonoBehaviour 
{
	
	private void Open()
	{
		IAPDialog.OpenTag = "side_button";
	}
}
