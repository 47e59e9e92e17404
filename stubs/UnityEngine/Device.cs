// Stand-in for Unity's device types: Screen, SystemInfo and Input; a fixed landscape screen, a fixed
// device id, and no pointer input (the host drives the game by commands instead).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1920; }
		}

		public static int height
		{
			get { return 1080; }
		}

		public static float dpi
		{
			get { return 240f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return "casino-device-0001"; }
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}
	}
}
