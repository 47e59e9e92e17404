// Stand-in for Facebook.Unity's FB: Init succeeds, nobody is logged in, a login ends cancelled and
// every graph call fails. Sign-in is not rebuilt; callbacks are made at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public static class FB
	{
		static bool s_initialized;

		static FB()
		{
			Engine.Resetting += () => s_initialized = false;
		}

		public static bool IsInitialized
		{
			get { return s_initialized; }
		}

		public static bool IsLoggedIn
		{
			// Always false here; the Facebook SDK gives true after a successful login.
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			s_initialized = true;
			Debug.Log("Facebook: initialised (nobody can sign in here)");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("Facebook: login cancelled (sign-in is not available)");
			if (callback != null)
			{
				// Every login here ends cancelled at once, with no sign-in dialog as the SDK
				// shows.
				callback(FacebookResult.Cancel());
			}
		}

		public static void LogOut()
		{
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			if (callback != null)
			{
				callback(FacebookResult.Fail("Graph request '" + query + "' failed: not logged in"));
			}
		}

		public static void AppRequest(string message, FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null)
			{
				callback(FacebookResult.Cancel());
			}
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
			{
				if (callback != null)
				{
					callback(FacebookResult.Fail("No access token to refresh: not logged in"));
				}
			}
		}
	}
}
