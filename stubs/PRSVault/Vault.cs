// Stand-in for PRSVault's Vault: settings and the blob store, answered by the in-process
// VaultServer on a later frame; a 401 answer calls the auth-fail handler first.
using System;
using System.Collections.Generic;
using PRSVault.RESTServiceClient;
using UnityEngine;

namespace PRSVault
{
	public static class Vault
	{
		static OnAuthFail s_authFail;

		static Vault()
		{
			Engine.Resetting += () => s_authFail = null;
		}

		public static void SetEnvironment(Environment env)
		{
			Debug.LogFormat("Vault: environment {0} (answered in process)", env);
		}

		public static void SetApplicationID(string appID)
		{
			Debug.LogFormat("Vault: application '{0}'", appID);
		}

		public static void SetAuthFailHandler(OnAuthFail handler)
		{
			s_authFail = handler;
		}

		// blob is null when the request failed (404: no such blob yet)
		public static void GetBlobData(string blobID, AuthToken token, Action<Dictionary<string, object>, RESTServiceResult> callback)
		{
			RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.GET, string.Empty, 443, "blob/" + blobID);
			request.AddAuthToken(token);
			RESTServiceClient.RESTServiceClient.Send(request, null, result =>
			{
				CheckAuth(result);
				if (callback != null)
				{
					callback(result.Successful ? result.GetJSON() as Dictionary<string, object> : null, result);
				}
			});
		}

		public static void SetBlobData(string blobID, Dictionary<string, object> data, AuthToken token, Action<bool, long?> callback)
		{
			RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.POST, string.Empty, 443, "blob/" + blobID);
			request.AddAuthToken(token);
			request.SerializeJSONBody(data);
			RESTServiceClient.RESTServiceClient.Send(request, null, result =>
			{
				CheckAuth(result);
				if (callback != null)
				{
					callback(result.Successful, null);
				}
			});
		}

		static void CheckAuth(RESTServiceResult result)
		{
			if (result.Result == System.Net.HttpStatusCode.Unauthorized && s_authFail != null)
			{
				s_authFail(result);
			}
		}
	}
}
