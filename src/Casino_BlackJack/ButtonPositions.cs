/*
 * Serializable holder for a button count, button names and 2D button positions, with no logic.
 */
using UnityEngine;

namespace Casino_BlackJack
{
	[System.Serializable]
	public class ButtonPositions 
	{
			public int buttonCount;
			public string[] buttonNames;
			public Vector2[] buttonPositions;
	
	}
}
