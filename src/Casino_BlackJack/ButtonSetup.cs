/*
 * Serializable layout entry for one button: its name, tk2d anchor, position and bounds flag;
 * FindByName returns this entry only on an exact name match.
 */
using System;
using UnityEngine;

namespace Casino_BlackJack
{
	[Serializable]
	public class ButtonSetup
	{
		public string ButtonName;
		public tk2dBaseSprite.Anchor AnchorPoint;
		public Vector2 XYCoordinates;
		public bool IsNativeBounds = true;

		public ButtonSetup FindByName(string name)
		{
			if (ButtonName == name)
				return this;
			return null;
		}
	}
}
