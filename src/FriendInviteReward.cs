/*
 * Sends one invite acceptance to a rewards service as an HTTP PUT using the asynchronous
 * HttpWebRequest pattern. The constructor creates the request with the PRS auth token in the
 * Authorization header and starts getting the request stream. PutRequestReceived writes a JSON
 * body holding the social token and invite id, then starts reading the response, and
 * PutResponseReceived logs the status. Each caught exception and the response handler end in
 * Complete, which hands this object to the callback so its owner can release it.
 */
using System.Net;
using UnityEngine;
using System;
using System.IO;

public class FriendInviteReward
{
    private string m_userToken;
    private string m_inviteID;

    private HttpWebRequest m_requestClient;
    private InviteRewardCompleteCallback m_callback;
    private static string _serviceURL = "https://rewards.example/v1/accept-invite";

    public FriendInviteReward (string userToken, string inviteID, InviteRewardCompleteCallback callback)
    {
        m_inviteID = inviteID;
        m_userToken = userToken;
        m_callback = callback;

        m_requestClient = (HttpWebRequest)WebRequest.Create(_serviceURL);
        m_requestClient.Method = "PUT";
        m_requestClient.Headers.Add("Authorization", AuthTokenManager.instance.GetAuthToken().GetCompleteToken());

        try {
            m_requestClient.BeginGetRequestStream(PutRequestReceived, null);
        } catch (Exception ex) {
            Debug.LogError("Exception occured attempting to send friend invite award information.");
            Debug.LogErrorFormat("Exception: {0}", ex.Message);
            Complete();
        }
    }

    void PutRequestReceived (IAsyncResult result)
    {
        string putInformation = "{\"socialNetwork\":\"facebook\",\"socialAuthorizationToken\":\"" + m_userToken + "\",\"inviteId\":\"" + m_inviteID + "\"}";

        try {
            using (Stream requestStream = m_requestClient.EndGetRequestStream(result)) {
                requestStream.Write(System.Text.Encoding.UTF8.GetBytes(putInformation), 0, putInformation.Length);
                requestStream.Close();
            }

            m_requestClient.BeginGetResponse(PutResponseReceived, result.AsyncState);
        } catch (Exception ex) {
            Debug.LogError("Exception occured attempting to send friend invite award information.");
            Debug.LogErrorFormat("Exception: {0}", ex.Message);
            Complete();
        }
    }

    void PutResponseReceived (IAsyncResult result)
    {
        try {
            HttpWebResponse response = (HttpWebResponse)m_requestClient.EndGetResponse(result);

            Debug.Log("Invite Friend Award Response: " + response.StatusCode.ToString());
            response.Close();
        } catch (Exception ex) {
            Debug.LogError("Exception occured in response to send friend invite award");
            Debug.LogErrorFormat ("Exception: {0}", ex.Message);
        }

        Complete();
    }

    /// <summary>
    /// With a null callback the request simply ends without notice.
    /// </summary>
    private void Complete()
    {
        if (m_callback != null)
            m_callback(this);
    }
}
