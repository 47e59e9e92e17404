// Stand-in for UnityEngine.Debug: prints to the console, warnings and errors with a prefix.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message is null ? "Null" : message.ToString()));
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write("", string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("[warning] ", message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write("[warning] ", string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Write("[error] ", message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write("[error] ", string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write("[error] ", exception);
		}

		/// <summary>
		/// Does nothing here, while in the Unity editor Debug.Break pauses play mode.
		/// </summary>
		public static void Break()
		{
		}
	}
}
