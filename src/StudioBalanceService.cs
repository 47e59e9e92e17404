/*
 * Static wrapper over the REST client for the balance service. SetEnvironment picks the host and
 * must run before any request; GetBalance sends a GET and ModifyBalance a POST with a JSON delta,
 * both to v1/<key> on port 443. Each request carries a state dictionary holding the caller's
 * callback, which the static completion handlers unpack to reply. An Unauthorized result is passed
 * to AuthTokenManager.AuthFailed.
 */
using System;
using System.Collections.Generic;
using PRSVault;
using PRSVault.RESTServiceClient;
using UnityEngine;

/// <summary>
/// Simple interface to the Studio Balance Service
/// </summary>
internal class StudioBalanceService
{
    private static string _hostName;
    
    public static void SetEnvironment(PRSVault.Environment env)
    {
        // Unlisted environments fall back to the production host; STUB leaves the host empty.
        switch (env)
        {
            case global::PRSVault.Environment.STUB:
                _hostName = string.Empty;
                break;
            
				case global::PRSVault.Environment.INTEGRATION:
                    _hostName = "studiobalance.integration.example";
                    break;                

            case global::PRSVault.Environment.PRODUCTION:
            default:
                _hostName = "studiobalance.production.example";
                break;
        }
    }

    public static void GetBalance(PRSVault.AuthToken token, string balanceType, OnBalanceReceived callback)
    {
        RESTServiceRequest request = new RESTServiceRequest(
                                         HTTPVerb.GET,
                                         _hostName,
                                         443,
                                         "v1/" + balanceType);

        request.RequestCompleteHandler = BalanceReceived;
        request.AddAuthToken(token);
        // The handlers are static, so per-request data travels in this dictionary and comes back
        // as result.state.
        Dictionary<string, object> stateObj = new Dictionary<string, object>();
        stateObj.Add("callback", callback);
        stateObj.Add("key", balanceType);
        RESTServiceClient.MakeServiceRequest(request, stateObj);

    }

    public static void ModifyBalance(PRSVault.AuthToken token, string balanceType, long amount, OnBalanceUpdate callback = null)
    {
        RESTServiceRequest request = new RESTServiceRequest(
                                         HTTPVerb.POST,
                                         _hostName,
                                         443,
                                         "v1/" + balanceType);

        request.RequestCompleteHandler = BalanceModified;
        request.AddAuthToken(token);
        request.ContentType = "application/json";
        Dictionary<string, object> stateObj = new Dictionary<string, object>();
        stateObj.Add("callback", callback);
        stateObj.Add("amount", amount);
        stateObj.Add("key", balanceType);

        Dictionary<string, object> content = new Dictionary<string, object>();
        // An amount of -50 gives the body {"delta": -50}.
        content.Add("delta", amount);

        request.SerializeJSONBody(content);
        RESTServiceClient.MakeServiceRequest(request, stateObj);
    }

    static void BalanceModified(PRSVault.RESTServiceClient.RESTServiceResult result)
    {
        Dictionary<string, object> stateObj = null;
        long? amount = null;
        OnBalanceUpdate callback = null;

        if (result == null)
        {
            Debug.LogError("Balance Service Request returned null result");
            return;
        }

        // Logout is triggered, but the callback below still runs with the failed status.
        if (result.Result == System.Net.HttpStatusCode.Unauthorized) {
            AuthTokenManager.AuthFailed(result);
        }

        if (result.state != null)
        {
            stateObj = result.state as Dictionary<string, object>;
        }
        if (stateObj != null)
        {
            // The original amount is returned so the caller can subtract exactly what this request
            // confirmed; the error text passed on is always empty.
            amount = stateObj["amount"] as long?;
            callback = stateObj["callback"] as OnBalanceUpdate;
        }
        if (callback != null)
        {
            callback(result.Successful, amount, string.Empty);
        }
    }

    static void BalanceReceived(PRSVault.RESTServiceClient.RESTServiceResult result) 
    {
        Dictionary<string, object> stateObj = null;

        if (result == null)
        {
            Debug.LogError("Balance Service Request returned null result");
            return;
        }

        if (result.state != null)
        {
            stateObj = result.state as Dictionary<string, object>;
        }
        if (result.Successful)
        {
            // The type test also rejects a missing callback. A body that is not a boxed long
            // reaches the callback as null.
            if (stateObj != null && stateObj["callback"] is OnBalanceReceived)
            {
                object balance = result.GetJSON();
                (stateObj["callback"] as OnBalanceReceived)(balance as long?);
            }
        }
        else
        {
            // Failed fetches never call back; they are only logged, with the key when the state is
            // available.
            if (result.Result == System.Net.HttpStatusCode.Unauthorized) {
                AuthTokenManager.AuthFailed(result);
            }
            if (stateObj != null)
            {
                Debug.LogFormat("Balance Service retrieval of key {0} failed with error: {1}", stateObj["key"], result.Error);
            }
            else
            {
                Debug.LogFormat("Balance Service retrieval failed with error: {0}", result.Error);
            }
        }
    }
}
