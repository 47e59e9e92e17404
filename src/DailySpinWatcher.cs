/*
 * Decides whether the daily spin is due from the last reward time in save data, with the locally
 * cached time as the fallback. It grants the spin when no time is stored or a whole day has
 * passed. The check runs on the first update once the FTUE state is past INVALID, then every 100
 * frames while the daily spin is not yet due.
 */
using System;
using UnityEngine;

public class DailySpinWatcher : MonoBehaviour
{
    private static string CachedTimeKey = "cachedDailySpinTime";
    private static string CachedTime;

    private int m_iUpdateCounter;

    void Start()
    {
        CachedTime = PlayerPrefs.GetString(CachedTimeKey, null);
    }

    void Update()
    {
        if (!BigSpinDataModel.DoDailySpin && m_iUpdateCounter < 1 && PersistentDataManager.GetFTUEState() > PersistentDataManager.FTUEStates.INVALID)
        {
            string lastDailyRewardString = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, CachedTime);
            if (lastDailyRewardString == null || lastDailyRewardString == string.Empty)
            {
                BigSpinDataModel.DoDailySpin = true;
            }
            else
            {
                DateTime lastDailyRewardTime = DateTime.Parse(lastDailyRewardString);
                // Math.Floor counts whole elapsed days: 23 hours gives 0 and no spin, while 25
                // hours gives 1 and grants it.
                if (Math.Floor((DateTime.UtcNow - lastDailyRewardTime).TotalDays) > 0)
                {
                    BigSpinDataModel.DoDailySpin = true;
                }
            }

            BigSpinDataModel.SaveDataFetched = true;
            // After the decrement below this leaves 99, so the check runs again 100 frames later.
            m_iUpdateCounter = 100;
        }

        m_iUpdateCounter--;
    }

    /// <summary>
    /// Updates the in-memory copy and PlayerPrefs together, so the fallback time survives a
    /// restart.
    /// </summary>
    public static void UpdateCachedTime(string time)
    {
        CachedTime = time;
        PlayerPrefs.SetString(CachedTimeKey, time);
    }
}
