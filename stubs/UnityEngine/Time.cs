// Stand-in for UnityEngine.Time: a frame clock that Engine.Frame advances by 1/60 s, so runs repeat
// exactly (realtimeSinceStartup follows the same clock).
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 60f;
		static double timeValue, unscaledValue;
		static float deltaValue;
		static int frames;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time
		{
			get { return (float)timeValue; }
		}

		public static float deltaTime
		{
			get { return deltaValue; }
		}

		public static float smoothDeltaTime
		{
			// Unity smooths this over recent frames; here it is just the last deltaTime.
			get { return deltaValue; }
		}

		public static float unscaledTime
		{
			get { return (float)unscaledValue; }
		}

		public static float unscaledDeltaTime
		{
			get { return FrameLength; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)unscaledValue; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static int renderedFrameCount
		{
			get { return frames; }
		}

		internal static void Advance()
		{
			frames++;
			deltaValue = FrameLength * timeScale;
			timeValue += deltaValue;
			unscaledValue += 1.0 / 60.0;
		}

		internal static void ResetClock()
		{
			timeValue = unscaledValue = 0.0;
			deltaValue = 0f;
			frames = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
