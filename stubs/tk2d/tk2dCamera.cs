// Stand-in for 2D Toolkit's tk2dCamera: names the Unity camera on its object as the screen camera.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public Camera ScreenCamera
	{
		get { return GetComponent<Camera>(); }
	}
}
