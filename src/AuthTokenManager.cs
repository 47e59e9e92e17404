/*
 * Keeps the single login token for the app and wires up the networking libraries around it. The
 * private constructor, reached only through the lazy instance getter, installs a certificate
 * validation handler, points the balance service and the vault at one environment and application
 * ID, registers AuthFailed for authentication failures, then loads the saved token. SetAuthToken
 * accepts only valid tokens and persists them; Logout and an Unauthorized result clear both the
 * held and the saved token. Other classes treat a null token from GetAuthToken as logged out and
 * skip their requests.
 */
using UnityEngine;
using System;
using PRSVault;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class AuthTokenManager
{
    /// <summary>
    /// Shared by the balance service, the vault and PRS so all three talk to the same environment.
    /// </summary>
    public static readonly PRSVault.Environment env = PRSVault.Environment.PRODUCTION;
    public static readonly string appID = "casino";


    /// <summary>
    /// Null means logged out; after loading it holds either a valid token or null.
    /// </summary>
    private PRSVault.AuthToken m_authToken = null;

    private static AuthTokenManager _instance = null;

    private AuthTokenManager()
    {
        PRSVault.OnAuthFail failDelegate = AuthFailed;
        // Added to the application-wide handler, so it judges every HttpWebRequest TLS connection,
        // not just this library's; it is added once per constructed instance.
        System.Net.ServicePointManager.ServerCertificateValidationCallback += delegate (System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            string chainErrors = string.Empty;
            if (chain.ChainStatus != null)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    chainErrors += string.Format("{0}\n", chain.ChainStatus[i].StatusInformation);
                }
            }
            Debug.LogWarningFormat(
                    "Certificate validation Error: {0}\n url  {1} \n subject:{2} \n Chain Policy: {4}\n Chain status: \n{3}", 
                    sslPolicyErrors, 
                    (sender as System.Net.HttpWebRequest).Address,
                    certificate.Subject, 
                    chainErrors,
                    chain.ChainPolicy);


            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    // Entries reporting only RevocationStatusUnknown are skipped; any other status
                    // makes the chain be rebuilt with an online revocation check across the whole
                    // chain and a one-minute fetch timeout, and a failed rebuild rejects the
                    // connection.
                    if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                        chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                        chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                        chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                        bool isChainValid = chain.Build((X509Certificate2)certificate);
                        if (!isChainValid)
                        {
                            Debug.LogError("Failed to rebuild chain");
                            return false;
                        }
                    }
                }
            }
            // Chain errors were checked above; a name mismatch or a missing certificate is refused.
            return (sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.None;
          };

        StudioBalanceService.SetEnvironment(env);

        PRSVault.Vault.SetEnvironment(env);
        PRSVault.Vault.SetApplicationID(appID);
        PRSVault.Vault.SetAuthFailHandler(failDelegate);
        PRSVault.PRS.InitPRS(appID, env);
        InitAuthTokenFromSave();
    }

    public static AuthTokenManager instance 
    {
        get 
        {
            if (_instance == null) 
            {
                _instance = new AuthTokenManager();
                _instance.InitAuthTokenFromSave();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

	public PRSVault.AuthToken GetAuthToken()
	{
		return m_authToken;
	}

	public void SetAuthToken(string token)
	{
		SetAuthToken(new PRSVault.AuthToken(token));
	}

	/// <summary>
	/// Null or invalid tokens are ignored, leaving the current token and the save unchanged; an
	/// accepted token is saved in full and UserChange is signalled.
	/// </summary>
	public void SetAuthToken(PRSVault.AuthToken token)
	{
		if (token != null && token.IsTokenValid())
		{
			m_authToken = token;
			PersistentDataManager.SetLocalAuthTokenSave(token.GetCompleteToken());
			PersistentDataManager.UserChange();
		}
	}

	/// <summary>
	/// Only an Unauthorized status logs out; other failures are left to the caller. Going through
	/// instance may construct the manager.
	/// </summary>
	public static void AuthFailed(PRSVault.RESTServiceClient.RESTServiceResult result) 
	{
		if (result.Result == System.Net.HttpStatusCode.Unauthorized) 
		{
			instance.Logout();
		}
    }

	private void InitAuthTokenFromSave()
	{
		// An invalid saved string goes through Logout, which also clears the save and the login
		// preference.
		m_authToken = new PRSVault.AuthToken(PersistentDataManager.GetLocalAuthTokenSave());
		if (!m_authToken.IsTokenValid()) 
		{
			Logout();
		}
	}

	public void Logout()
	{
		m_authToken = null;
		PersistentDataManager.SetLocalAuthTokenSave(string.Empty);
        PersistentDataManager.LoginPreference = LOGIN_TYPE.NO_PREFERENCE;
	}
}
