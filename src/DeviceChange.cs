using System;
using UnityEngine;

/// <summary>
/// Watches the screen and raises an event when its orientation or resolution changes. The
/// orientation follows the screen's shape: wider than high is landscape.
/// </summary>
public class DeviceChange : MonoBehaviour
{
	public static event Action<ScreenOrientation> OnOrientationChange;
	public static event Action<Vector2> OnResolutionChange;

	public static ScreenOrientation orientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
	public static Vector2 resolution = new Vector2(Screen.width, Screen.height);

	private void Awake()
	{
		Check();
	}

	private void Update()
	{
		Check();
	}

	private static void Check()
	{
		Vector2 res = new Vector2(Screen.width, Screen.height);
		if (res != resolution)
		{
			resolution = res;
			if (OnResolutionChange != null)
			{
				OnResolutionChange(resolution);
			}
		}

		ScreenOrientation orient = res.x > res.y ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		if (orient != orientation)
		{
			orientation = orient;
			if (OnOrientationChange != null)
			{
				OnOrientationChange(orientation);
			}
		}
	}
}
