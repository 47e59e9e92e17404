// Stand-in for 2D Toolkit's tk2dCameraAnchor: keeps the camera, anchor point and pixel offset it
// would pin its object to; nothing is laid out.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] private Camera _anchorCamera;
	[SerializeField] private tk2dBaseSprite.Anchor _anchorPoint;
	[SerializeField] private Vector2 _anchorOffsetPixels;

	public Camera AnchorCamera
	{
		get { return _anchorCamera; }
		set { _anchorCamera = value; }
	}

	public tk2dBaseSprite.Anchor AnchorPoint
	{
		get { return _anchorPoint; }
		set { _anchorPoint = value; }
	}

	public Vector2 AnchorOffsetPixels
	{
		get { return _anchorOffsetPixels; }
		set { _anchorOffsetPixels = value; }
	}
}
