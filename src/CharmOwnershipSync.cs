/*
 * Keeps charm ownership, last activation times and the equipped charm in a server blob stored
 * through PRSVault under BlobID. Construction starts a fetch that retries every 15 seconds on a
 * one-shot timer while there is no auth token or the fetch returns nothing. Once a blob arrives,
 * Initialized turns true. CharmManager then calls InitCharmManagerWithSavedCharmData to apply the
 * blob and re-activate the saved charm. It calls SaveCharmData on pause and quit to write the
 * current state back.
 */
using System;
using System.Timers;
using UnityEngine;
using System.Collections.Generic;

public class CharmOwnershipSync
{
    #region System Vars

    /// <summary>
    /// Last blob fetched from the server; it is read only after Initialized turns true.
    /// </summary>
    private Dictionary<string, object> m_BlobData;
    private Timer m_RetryTimer;
    private bool m_bDataInitialized;
    /// <summary>
    /// Retry delay in milliseconds.
    /// </summary>
    public static readonly int RetryTime = 15000;
    
    #endregion

    #region Strings

    /// <summary>
    /// Keys below are shared by SaveCharmData and InitCharmManagerWithSavedCharmData, so the
    /// written and read layouts match.
    /// </summary>
    public static readonly string BlobID = "CharmsOwned";
    public static readonly string CHARM_OWNED_LIST = "charmsOwnedList";
    public static readonly string CHARM_NAME = "charmName";
    public static readonly string CHARM_LAST_USED = "lastUsed";
    public static readonly string EQUIPPED_CHARM = "equippedCharm";
    public static readonly string PAUSE_TIME = "pauseTime";

	#endregion

	#region Properties

	public bool Initialized
	{
		get { return m_bDataInitialized; }
	}
	
	#endregion
	
	#region Mono Methods
	/// <summary>
    /// Fetches the charm data from the server. Should be called on app opening
    /// </summary>
    public CharmOwnershipSync()
    {
        Debug.LogFormat("CharmOwnershipSync.CharmOwnershipSync:\nRequesting owned charms");
        RetryServerFetch(null, null);
    }
	
	/// <summary>
	/// Stops and releases a pending retry timer when this object is finalized.
	/// </summary>
	~CharmOwnershipSync()
	{
		if( m_RetryTimer != null)
		{
			m_RetryTimer.Stop();
			m_RetryTimer.Dispose();
			m_RetryTimer = null; 
		}  
	} 
	
	#endregion

    /// <summary>
    /// Saves the charm data to the server. Should be called when app goes to backgriund
    /// </summary>
    public void SaveCharmData()
    {
        // With no auth token, nothing is saved and no retry is scheduled.
        if (AuthTokenManager.instance.GetAuthToken() == null)
        {
            return;
        }

        Dictionary<string, object> dataList = new Dictionary<string, object>();
        if (CharmManager.EquippedCharm != null)
        {
            dataList.Add(EQUIPPED_CHARM, CharmManager.EquippedCharm.Name);
            // UTC time of the save; on load it is turned into the number of seconds spent away.
            dataList.Add(PAUSE_TIME, DateTime.UtcNow.ToString());
        }
        else
        {
            // Empty strings mark that no charm is equipped. On load an empty name is skipped and
            // an empty time fails to parse, which leaves the time away at 0.
            dataList.Add(EQUIPPED_CHARM, string.Empty);
            dataList.Add(PAUSE_TIME, string.Empty);
        }

        List<object> charmOwnedList = new List<object>();
        dataList.Add(CHARM_OWNED_LIST, charmOwnedList);
        Dictionary<string, object> charmData = null;
        foreach (var charm in CharmManager.CharmList)
        {
            // Only owned charms are written, so loading can mark charms owned but never marks one
            // unowned.
            if (charm.Value.Owned)
            {
                charmData = new Dictionary<string, object>();
                charmData.Add(CHARM_NAME, charm.Value.Name);
                // The activation time is saved so that the cooldown can be rebuilt on the next
                // load.
                charmData.Add(CHARM_LAST_USED, charm.Value.CharmBonus.ActivationTime);
                charmOwnedList.Add(charmData);
            }
        }

        PRSVault.Vault.SetBlobData(BlobID, dataList, AuthTokenManager.instance.GetAuthToken(), OnCharmDataSaved);
    }

    private void OnCharmListReceivedFromServer(Dictionary<string, object> blob, PRSVault.RESTServiceClient.RESTServiceResult result)
    {
        // Any non-null blob counts as success; a null one schedules another fetch after RetryTime.
        if (blob != null)
        {
            m_BlobData = blob;
            m_bDataInitialized = true;
        }
        else
        {
            if( m_RetryTimer != null) {
				m_RetryTimer.Stop();
				m_RetryTimer.Dispose();
				m_RetryTimer = null; 
            }
            
            m_RetryTimer = new Timer ( RetryTime );
            m_RetryTimer.AutoReset = false;
            m_RetryTimer.Elapsed += RetryServerFetch;
            m_RetryTimer.Start();
        }
    }

    private void RetryServerFetch(object source, ElapsedEventArgs e)
    {
		
		// Disposes the timer that triggered this call, so at most one retry timer exists.
		if( m_RetryTimer != null) {
			m_RetryTimer.Stop();
			m_RetryTimer.Dispose();
			m_RetryTimer = null; 
        }
        // With no token yet, it waits RetryTime and checks again instead of fetching.
        if (AuthTokenManager.instance.GetAuthToken() != null)
        {
            PRSVault.Vault.GetBlobData(BlobID, AuthTokenManager.instance.GetAuthToken(), OnCharmListReceivedFromServer);
        }
        else
        {
            m_RetryTimer = new Timer ( RetryTime );
            m_RetryTimer.AutoReset = false;
            m_RetryTimer.Elapsed += RetryServerFetch;
            m_RetryTimer.Start();
        }
    }

    private void OnCharmDataSaved(bool success, long? unused)
    {
    }

    /// <summary>
    /// This method will initialize the CharmManager with what was last saved in PRSVault 
    /// or do nothing if CharmManager has not been initalized
    /// </summary>
    public void InitCharmManagerWithSavedCharmData()
    {        
        // Does nothing until both the charm config and the blob are in.
        if (CharmManager.ConfigComplete && m_bDataInitialized)
        {
            int pauseTime = 0;
            DateTime timeOfPause;
            if (m_BlobData.ContainsKey(PAUSE_TIME) && m_BlobData[PAUSE_TIME] is string && DateTime.TryParse(m_BlobData[PAUSE_TIME] as string, out timeOfPause))
            {
                // Seconds between the save and now. Example: saved at 12:00:00 and loaded at
                // 12:05:00 gives 300.
                pauseTime = (int)(DateTime.UtcNow - timeOfPause).TotalSeconds;
            }
            List<object> charmOwnedList = m_BlobData[CHARM_OWNED_LIST] as List<object>;
            if (charmOwnedList != null)
            {
                foreach (object charmDataObj in charmOwnedList)
                {
                    Dictionary<string, object> charmInfo = charmDataObj as Dictionary<string, object>;
                    if (charmInfo != null)
                    {
                        string charmName = charmInfo[CHARM_NAME] as string;
                        // Names missing from the current config are skipped.
                        if (charmName != null && CharmManager.CharmList.ContainsKey(charmName))
                        {
                            CharmManager.CharmList[charmName].Owned = true;
                            // A value that is not a boxed long yields null and leaves the
                            // activation time unchanged.
                            long? lastUsed = charmInfo[CHARM_LAST_USED] as long?;
                            if (lastUsed != null)
                            {
                                // Moves the last activation forward by the time away, in the same
                                // way as the resume path in CharmManager. Example: lastUsed 1000
                                // with 300 seconds away becomes 1300.
                                CharmManager.CharmList[charmName].CharmBonus.ActivationTime = (int)lastUsed.Value + pauseTime; 
                            }
                        }
                    }
                }
            }
            string equippedCharm = m_BlobData[EQUIPPED_CHARM] as string;
            if (equippedCharm != null && equippedCharm != string.Empty)
            {
                // Goes through ActivateCharm's checks, so a saved charm whose boost has expired
                // and whose cooldown is still running is refused.
                CharmManager.ActivateCharm(equippedCharm, pauseTime); //re-equip whatever is in the saved Player State
            }
        }
    }
}
