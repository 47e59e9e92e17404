// Stand-in for PRSVault's PRS sign-in calls, answered by the in-process VaultServer: the guest login
// signs in the account of this device (made on first use); Facebook sign-in is refused, because it
// is not rebuilt.
using System.Collections.Generic;
using PRSVault.RESTServiceClient;
using UnityEngine;

namespace PRSVault
{
	public static class PRS
	{
		public static void InitPRS(string appID, Environment env)
		{
			Debug.LogFormat("PRS: app '{0}', environment {1} (answered in process)", appID, env);
		}

		public static void PRSAuthUsername(AUTHResultDelegate onSuccess, AUTHResultDelegate onFailure)
		{
			Dictionary<string, object> body = new Dictionary<string, object> { { "deviceId", SystemInfo.deviceUniqueIdentifier } };
			Send("auth/guest", null, body, onSuccess, onFailure);
		}

		public static void PRSAuthFacebook(AUTHResultDelegate onSuccess, AUTHResultDelegate onFailure, string thirdPartyID, string facebookToken)
		{
			Dictionary<string, object> body = new Dictionary<string, object> { { "facebookThirdPartyId", thirdPartyID }, { "facebookAuth", facebookToken } };
			Send("auth/facebook", null, body, onSuccess, onFailure);
		}

		public static void PRSUpdate(AuthToken token, Dictionary<string, string> profileUpdate, AUTHResultDelegate onSuccess, AUTHResultDelegate onFailure)
		{
			Dictionary<string, object> body = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> field in profileUpdate)
			{
				body[field.Key] = field.Value;
			}
			Send("profile", token, body, onSuccess, onFailure);
		}

		// a 2xx answer {"token", "newUser", "profile"} is a success, anything else AUTH_FAILED
		static void Send(string path, AuthToken token, Dictionary<string, object> body, AUTHResultDelegate onSuccess, AUTHResultDelegate onFailure)
		{
			RESTServiceRequest request = new RESTServiceRequest(HTTPVerb.POST, string.Empty, 443, path);
			request.AddAuthToken(token);
			request.SerializeJSONBody(body);
			RESTServiceClient.RESTServiceClient.Send(request, null, result =>
			{
				PRSResponse response = new PRSResponse();
				Dictionary<string, object> answer = result.GetJSON() as Dictionary<string, object>;
				if (result.Successful && answer != null)
				{
					response.State = true.Equals(answer["newUser"]) ? PRSResponse.ResponseState.VALID_NEW_USER : PRSResponse.ResponseState.VALID_USER;
					response.Token = new AuthToken(answer["token"] as string);
					response.Profile = answer["profile"] as Dictionary<string, object>;
					if (onSuccess != null)
					{
						onSuccess(response);
					}
				}
				else
				{
					response.State = PRSResponse.ResponseState.AUTH_FAILED;
					response.ErrorMessage = result.Error;
					if (onFailure != null)
					{
						onFailure(response);
					}
				}
			});
		}
	}
}
