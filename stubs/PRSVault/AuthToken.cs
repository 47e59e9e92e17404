// Stand-in for PRSVault's AuthToken and Environment: a token is the string the stand-in server
// issued ("prs-..."); any other string (the game's "DefaultString" when nothing is saved) is not a
// token. Whether the server still knows a token is decided by the server (401 when not).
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
			return m_token != null && m_token.StartsWith("prs-");
		}

		public string GetCompleteToken()
		{
			return m_token;
		}
	}
}
