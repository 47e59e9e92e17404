/*
 * Holds a dictionary of named values that is stored on the vault as one blob under a given ID. A
 * fetch at construction merges the server blob in, and writes stay blocked until that fetch
 * succeeds or finds no blob. Changes mark the store dirty; the write timer only raises a flag, and
 * the owner's calls to Update perform the write, so Update must be called regularly. Timer
 * callbacks run on thread-pool threads, and entries are added, changed and read under a lock on
 * the dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Timers;
using PRSVault;
using PRSVault.RESTServiceClient;

public class BlobDataStore
{
	private bool m_bUpdatedFromServer = false;
	private bool m_bDirty = false;
	private Timer m_writeTimer;
	private bool m_bWriteTimerUp = false;
	private Timer m_fetchTimer;
	private Dictionary<string, object> m_dataStore = null;
	private string m_dataStoreID;
	/// <summary>
	/// Starts true so no write can replace the server blob before the first fetch has been merged.
	/// </summary>
	private bool m_bUpdatingFromServer = true;

	public BlobDataStore(string dataStoreID, double writeTime, double fetchTime)
	{
		m_dataStore = new Dictionary<string, object>();
		m_dataStoreID = dataStoreID;
		m_writeTimer = new Timer(writeTime);
		// Neither timer repeats; each is restarted explicitly after a write attempt or a failed
		// fetch.
		m_writeTimer.AutoReset = false;
		m_writeTimer.Elapsed += new ElapsedEventHandler(WriteTimerUp);
		m_writeTimer.Start();

		m_fetchTimer = new Timer(fetchTime);
		m_fetchTimer.AutoReset = false;
		m_fetchTimer.Elapsed += new ElapsedEventHandler(FetchTimerUp);
		
		TryFetchDataFromServer();
	}

	public string DataStoreID
	{
		get{ return m_dataStoreID; }
		private set { m_dataStoreID = value; }
	}

	public void Update() 
	{
		if (m_bWriteTimerUp && m_bDirty) 
		{
			TryWriteDataToServer();
		}
	}

	public void ChangeWriteTime(double newTime)
	{
		m_writeTimer.Interval = newTime;
	}

	public void ChangeFetchTime(double newTime)
	{
		m_fetchTimer.Interval = newTime;
	}
	
	/// <summary>
	/// Skips the wait: the next Update writes, provided the first fetch has finished and a token
	/// exists.
	/// </summary>
	public void RequestSave()
	{
		m_writeTimer.Stop();
		m_bWriteTimerUp = true;
		m_bDirty = true;
	}

	public void UpdateValue(string valueID, object value) {
		// Null or empty keys are ignored, and storing an equal value leaves the store clean.
		if (valueID != null && valueID.Length > 0) {
			lock (m_dataStore) {
				if (!m_dataStore.ContainsKey(valueID)) 
				{
					Debug.LogFormat("Adding value to BlobDataStore {0}:\nKey: {1}\nValue: {2}", m_dataStoreID, valueID, value);
					m_dataStore.Add(valueID, value);
					m_bDirty = true;
				}
				else if (!object.Equals(m_dataStore[valueID], value))
				{
					Debug.LogFormat("Modifying value in BlobDataStore {0}:\nKey: {1}\nOldValue: {2}\nNewValue: {3}", m_dataStoreID, valueID, m_dataStore[valueID], value);
					m_dataStore[valueID] = value;
					m_bDirty = true;
				}
			}
		}
	}

	public object GetValue(string valueID) 
	{
		lock (m_dataStore) {
			if (m_dataStore.ContainsKey(valueID)) 
			{
				return m_dataStore[valueID];
			}
		}
		return null;
	}

	/// <summary>
	/// Writes at once whether or not anything changed.
	/// </summary>
	public void ForceWrite()
	{
		m_writeTimer.Stop();
		TryWriteDataToServer();
	}

	public void ForceFetch()
	{
		m_fetchTimer.Stop();
		TryFetchDataFromServer();
	}

	/// <summary>
	/// Drops local data and refetches; clearing the flag makes UpdatedFromServer false until the
	/// new fetch lands.
	/// </summary>
	public void Purge()
	{
		m_fetchTimer.Stop();
		lock (m_dataStore) {
			m_dataStore.Clear();
		}
		m_bUpdatedFromServer = false;
		TryFetchDataFromServer();
    }

    #region public accessors
    public bool UpdatedFromServer() 
	{
		return m_bUpdatedFromServer;
	}
	#endregion

	private void TryWriteDataToServer() 
	{
		PRSVault.AuthToken token = AuthTokenManager.instance.GetAuthToken();
        // Flags are cleared before the request; if any condition fails the write timer is
        // restarted to try again later. An empty store is never written.
        if (!m_bUpdatingFromServer && token != null && m_dataStore.Count > 0) 
		{
			m_bDirty = false;
			m_bWriteTimerUp = false;
			PRSVault.Vault.SetBlobData(m_dataStoreID, m_dataStore, token, OnWriteComplete);
		}
		else 
		{
			m_writeTimer.Start();
		}
	}

	private void OnWriteComplete(bool success, long? unused) 
	{
		m_writeTimer.Start();
		if (!success) 
		{
			// A failed write marks the store dirty so the next timer cycle retries it.
			m_bDirty = true;		
		}
	}

	private void TryFetchDataFromServer()
	{
		if (AuthTokenManager.instance.GetAuthToken() != null) 
		{
			m_bUpdatingFromServer = true;
			PRSVault.Vault.GetBlobData(m_dataStoreID, AuthTokenManager.instance.GetAuthToken(), OnFetchComplete);
		}
		else 
		{
			m_fetchTimer.Start();
		}
	}

    private void OnFetchComplete(Dictionary<string, object> blob, RESTServiceResult result)
    {
        Debug.LogFormat("BlobDataStore.OnFetchComplete()\nresult.Result: {0}\nblob: {1}", result.Result, blob);
        if (blob != null)
        {
            string updateMessage = string.Empty;
            foreach (KeyValuePair<string, object> dataval in blob)
            {
                updateMessage += string.Format("\nDataStore Entry: {0} : {1} : {2}", m_dataStoreID, dataval.Key, dataval.Value);
                lock (m_dataStore)
                {
                    // Local entries win: a server value is taken only for keys not already
                    // present.
                    if (!m_dataStore.ContainsKey(dataval.Key))
                    {
                        m_dataStore.Add(dataval.Key, dataval.Value);
                    }
                }
            }
            Debug.LogFormat("BlobDataStore.OnFetchComplete:{0}", updateMessage);
            m_bUpdatingFromServer = false;
            m_bUpdatedFromServer = true;
        }
        else if (result.Result == System.Net.HttpStatusCode.NotFound)
        {
            lock (m_dataStore)
            {
                // No blob on the server: seed a marker entry and write so the blob gets created.
                if (!m_dataStore.ContainsKey("initialized"))
                {
                    m_dataStore.Add("initialized", true);
                }
            }
            m_bUpdatingFromServer = false;
            m_bUpdatedFromServer = true;
            TryWriteDataToServer();
        }
        else
        {
            // Any other failure retries after the fetch interval; writes stay blocked meanwhile.
            m_fetchTimer.Start();
        }
    }

	private void WriteTimerUp(object source, ElapsedEventArgs e) 
	{
		m_bWriteTimerUp = true;
	}

	private void FetchTimerUp(object source, ElapsedEventArgs e) 
	{
		TryFetchDataFromServer();
	}

	public string GetDataAsString() 
	{
		string ret = string.Empty;
		lock (m_dataStore) {
			foreach (KeyValuePair<string, object> datum in m_dataStore) 
			{
				ret += string.Format("{0} : {1}\n", datum.Key, datum.Value);
			}
		}
		return ret;
	}
}
