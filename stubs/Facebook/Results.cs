// Stand-in for Facebook.Unity's result interfaces and AccessToken; one plain result class answers
// every call (cancelled or failed, no data).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		IDictionary<string, object> ResultDictionary { get; }

		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		// nobody is logged in
		public static AccessToken CurrentAccessToken
		{
			// Always null in this stub; in the Facebook SDK it holds the signed-in user's token
			// after login.
			get { return null; }
		}

		public string TokenString { get; private set; }

		public IEnumerable<string> Permissions { get; private set; }
	}

	internal class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult, IAccessTokenRefreshResult
	{
		public string Error { get; private set; }

		public IDictionary<string, object> ResultDictionary { get; private set; }

		public string RawResult { get; private set; }

		public Texture2D Texture
		{
			get { return null; }
		}

		public AccessToken AccessToken
		{
			get { return null; }
		}

		internal static FacebookResult Cancel()
		{
			return new FacebookResult { ResultDictionary = new Dictionary<string, object> { { "cancelled", true } }, RawResult = "{\"cancelled\":true}" };
		}

		internal static FacebookResult Fail(string error)
		{
			return new FacebookResult { Error = error, ResultDictionary = new Dictionary<string, object> { { "error", error } }, RawResult = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", error } }) };
		}
	}
}
