// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite that keeps its clip corner (0..1).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] private Vector2 _clipTopRight = Vector2.one;

	public Vector2 clipTopRight
	{
		get { return _clipTopRight; }
		set { _clipTopRight = value; }
	}
}
