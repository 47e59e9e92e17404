/*
 * Mirrors one numeric server balance, chosen by key, and lets the game change it at once while the
 * server catches up. Each change updates the local value, is added to an unsent delta and is
 * posted to the balance service; a successful reply subtracts the confirmed amount. Two coroutines
 * started by Init resend any outstanding delta and poll the server; polled balances are queued and
 * applied in Update as server value plus unsent delta. The value and, optionally, the unsent delta
 * are kept in PlayerPrefs across sessions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRSVault;
using UnityEngine;

/// <summary>
/// Implementation of IDataStore that is backed by a Studio Balance Database Value.  I
/// Class is intended to be inherited by specific types that will wrap various Balance
/// Keys exposing them as their own simple types
/// </summary>
public class BalanceDataStore : MonoBehaviour, IDataStore {

    public event Action<long> OnDataModified;

    private bool m_bUpdatedFromServer = false;
    private string m_valueKey;
    private long m_localValue;

    /// <summary>
    /// Sum of changes not yet confirmed by the server; it is added onto every server balance so
    /// unconfirmed local changes are not lost.
    /// </summary>
    private long m_unsentDelta;

    private bool m_bDataStoreIsLive = false;
    private bool m_useLocallySavedDelta = false;
    private string m_localDeltaKey;
    private string m_localCacheKey;
    private Dictionary<string, string> m_dPendingDeltaSave;
    private Dictionary<string, int> m_dPendingValueSave;

    /// <summary>
    /// Both intervals are in milliseconds and are divided by 1000 for WaitForSeconds.
    /// </summary>
    private float m_modResendTime = 30000; //30 seconds
    private float m_fetchTime = 30000; //30 seconds
    private bool m_bCacheValuesLocally = true;

    private List<long> m_lValueUpdatesFromServer = new List<long>();

    public BalanceDataStore()
    {
    }

    public bool MatchKey(string key)
    {
        return key == m_valueKey;
    }

    /// <summary>
    /// Must run before any save path, since it creates the pending-save dictionaries and the cache
    /// key. Non-positive times keep the 30-second defaults. The starting value comes from the
    /// PlayerPrefs cache when present, else from initialValue.
    /// </summary>
    public BalanceDataStore Init(string key, long initialValue = 0, double fetchTime = 30000, double resendTime = 30000) 
    {
        m_bDataStoreIsLive = true;
        if (fetchTime > 0) {
            m_fetchTime = (float) fetchTime;
        }

        if (resendTime > 0) {
            m_modResendTime = (float) resendTime;
        }

        m_dPendingDeltaSave = new Dictionary<string, string>();
        m_dPendingValueSave = new Dictionary<string, int>();
        m_valueKey = key;
        m_localCacheKey = $"{m_valueKey}_cache";
        LocalValue = m_bCacheValuesLocally ? PlayerPrefs.GetInt(m_localCacheKey, (int) initialValue) : initialValue;
        // StartCoroutine needs this component's GameObject to be active.
        StartCoroutine(CoAttemptResend());
        StartCoroutine(CoGetServerBalance());

        return this;
    }

    void OnDestroy() 
    {
        m_bDataStoreIsLive = false;
        SaveLocally();
    }

    private long LocalValue 
    {
        get {return m_localValue;}
        set {
            // Negative values clamp to 0; with 30 held, a change of -50 leaves 0 locally while -50
            // still goes to the server.
            if (value < 0) 
            {
                m_localValue = 0;
            }
            else
            {
                m_localValue = value;
            }
        }
    }

    public void ExitApp()
    {
        SaveLocally();
    }

    #region IDataStore implementation

    public void AddValue(uint amount) 
    {
        ModifyValue((long) amount);
    }

    public void SubtractValue(uint amount) 
    {
        ModifyValue((-1) * (long) amount);
    }

    public void ModifyValue(long amount) 
    {
        LocalValue += amount;
        if (OnDataModified != null) 
        {
            OnDataModified(amount);
        }
        SendModifiedValue((long)amount);
    }

    /// <summary>
    /// The delta is recorded even with no token, so it waits for a later resend once logged in.
    /// Example: -50 moves the unsent delta from 0 to -50 until the reply confirms it.
    /// </summary>
    void SendModifiedValue(long amount) 
    {
        m_unsentDelta += amount;
        if (AuthTokenManager.instance.GetAuthToken() != null) 
        {
            StudioBalanceService.ModifyBalance(AuthTokenManager.instance.GetAuthToken(), m_valueKey, amount, OnValueChanged);
        }
    }

    public void SetValue(long amount) 
    {
        // Expressed as a change so it follows the delta path: local 200 and SetValue(500) send
        // +300.
        ModifyValue(amount - LocalValue);
    }

    public long GetValue() 
    {
        return LocalValue;
    }

    public void ForceSave() 
    {
        if (m_bCacheValuesLocally) {
            SaveLocally();
        } else {
            AttemptResend();
        }
    }

    public void ForceLoad() 
    {
        GetServerBalance();
    }

    public void SetSaveDeltaLocally(bool doSave, string saveKey) 
    {
        m_useLocallySavedDelta = doSave;
        m_localDeltaKey = saveKey;
    }

    public void UpdateLocalSaveData() 
    {
        if (m_localDeltaKey != null && m_dPendingDeltaSave.ContainsKey(m_localDeltaKey))
        {
            PlayerPrefs.SetString(m_localDeltaKey, m_dPendingDeltaSave[m_localDeltaKey]);
            m_dPendingDeltaSave.Remove(m_localDeltaKey);
        }

        if (m_dPendingValueSave.ContainsKey(m_localCacheKey))
        {
            PlayerPrefs.SetInt(m_localCacheKey, m_dPendingValueSave[m_localCacheKey]);
            m_dPendingValueSave.Remove(m_localCacheKey);
        }
    }

    public void LoadLocalSave() 
    {
        if (m_useLocallySavedDelta) 
        {
            // Decrypt turns a null or empty stored string into 0, so a missing key adds nothing.
            m_unsentDelta += StaticLocalEncryption.Decrypt(PlayerPrefs.GetString(m_localDeltaKey, null));
            AttemptResend();
        }
    }

    public bool UpdatedFromServer() 
    {
        return m_bUpdatedFromServer;
    }
    #endregion

    void OnValueChanged(bool success, long? amount, string error)
    {
        if (success && amount is long) 
        {
            // Confirmed amounts leave the unsent delta; a failed post leaves it for the next
            // resend.
            m_unsentDelta -= (long) amount;
        }
    }


    /// <summary>
    /// Stages the values in the pending dictionaries, then UpdateLocalSaveData writes them to
    /// PlayerPrefs and removes them. The cached value is cast to int for PlayerPrefs.SetInt.
    /// </summary>
    private void SaveLocally()
    {
        if (m_useLocallySavedDelta) 
        {
            if (m_dPendingDeltaSave.ContainsKey(m_localDeltaKey))
            {
                m_dPendingDeltaSave[m_localDeltaKey] = StaticLocalEncryption.Encrypt(m_unsentDelta);
            }
            else
            {
                m_dPendingDeltaSave.Add(m_localDeltaKey, StaticLocalEncryption.Encrypt(m_unsentDelta));
            }
        }

        if (m_bCacheValuesLocally) 
        {
            if (m_dPendingValueSave.ContainsKey(m_localCacheKey))
            {
                m_dPendingValueSave[m_localCacheKey] = (int)LocalValue;
            }
            else
            {
                m_dPendingValueSave.Add(m_localCacheKey, (int) LocalValue);
            }
            
        }
        UpdateLocalSaveData();
    }

    private void AttemptResend() 
    {
        if (m_unsentDelta != 0) 
        {
            // The delta is cleared and handed back to SendModifiedValue, which re-adds it, so it
            // stays outstanding until the server confirms it.
            long change = m_unsentDelta;
            m_unsentDelta = 0;
            SendModifiedValue(change);
        }
    }

    private IEnumerator CoAttemptResend() 
    {
        while (m_bDataStoreIsLive) {
            AttemptResend();
            yield return new WaitForSeconds(m_modResendTime/1000f);
        }
    }

    private void GetServerBalance()
    {
        if (AuthTokenManager.instance.GetAuthToken() != null) 
        {
            StudioBalanceService.GetBalance(AuthTokenManager.instance.GetAuthToken(), m_valueKey, ServerBalanceReceived);
        }
    }

    private IEnumerator CoGetServerBalance()
    {
        while (m_bDataStoreIsLive) {
            GetServerBalance();
            yield return new WaitForSeconds(m_fetchTime/1000f);
        }
    }

    /// <summary>
    /// Only queued here; Update applies it, together with the unsent delta.
    /// </summary>
    private void ServerBalanceReceived(long? amount) 
    {
        if (amount is long) 
        {
            m_lValueUpdatesFromServer.Add(((long)amount));
        }
    }

    void Update()
    {
        if (m_lValueUpdatesFromServer.Count > 0) {
            foreach (long val in m_lValueUpdatesFromServer)
            {
                m_bUpdatedFromServer = true;
                // Example: server 1000 with unsent -50 gives 950. Each queued value fires
                // OnDataModified with 0, marking a refresh rather than a change; the last one in
                // the list decides the final value.
                LocalValue = val + m_unsentDelta;
                if (OnDataModified != null) 
                {
                    OnDataModified(0);
                }
            }
            m_lValueUpdatesFromServer.Clear();
        }
    }
}
