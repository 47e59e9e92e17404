// Stand-in for PRSVault's login answers: PRSResponse with its states, and the callback types.
using System.Collections.Generic;

namespace PRSVault
{
	public delegate void AUTHResultDelegate(PRSResponse response);

	public delegate void OnAuthFail(RESTServiceClient.RESTServiceResult result);

	public class PRSResponse
	{
		// VALID_USER: a returning account signed in (the game names only the other states)
		public enum ResponseState
		{
			VALID_USER,
			VALID_NEW_USER,
			ADD_FB_SUCCESS,
			NO_PREFERENCE,
			AUTH_FAILED,
			NEED_NEW_FB_TOKEN,
			DECODING_FAILED,
			KEEP_ALIVE_FAILURE,
			REQUEST_FAILED_PRECHECK
		}

		public ResponseState State { get; set; }

		public AuthToken Token { get; set; }

		public Dictionary<string, object> Profile { get; set; }

		public string ErrorMessage { get; set; }
	}
}
