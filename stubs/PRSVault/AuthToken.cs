// Stand-in for PRSVault's AuthToken and Environment: a token is the string the stand-in server
// issued; whether the server still knows it is decided by the server (401 when not).
namespace PRSVault
{
	public enum Environment
	{
		STUB,
		INTEGRATION,
		PRODUCTION
	}

	public class AuthToken
	{
		readonly string m_token;

		public AuthToken(string token)
		{
			m_token = token;
		}

		public bool IsTokenValid()
		{
			return !string.IsNullOrEmpty(m_token);
		}

		public string GetCompleteToken()
		{
			return m_token;
		}
	}
}
