/*
 * Tracks how many ad-funded chip rebuys the player has taken and logs bustout and low-chip
 * analytics. Remote config under "sc-rebuys" can replace the rebuy amounts, the reset window and
 * both chip thresholds, and the defaults stay when no config arrives. Slot and blackjack events
 * lead into BustoutCheckInt. An insufficient-credits event opens the chip store when the player is
 * busted. The rebuy count lives in the persistent blob and drops back to zero once the reset
 * window has passed since the stored bustout time. AwardDialogClosed stores that time and then
 * increments the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Casino_BlackJack;

public class RebuyManager : MonoBehaviour 
{
	private const string rebuyKey = "sc-rebuys";
	private const int HOURTOSECONDS = 3600;

	/// <summary>
	/// Used only as the fallback when no bustout time is stored. With -1, the reset test reads as
	/// "now &gt;= 86399", which holds, so the count reads as zero.
	/// </summary>
	private int BustoutTime = -1;

	private bool configured = false;

	/// <summary>
	/// Indexed by the rebuy count. With the defaults, the first rebuy pays 2000, the second 1000
	/// and the third 500, and the ad button is hidden after three.
	/// </summary>
	private List<int> RebuyAmounts = new List<int>{2000, 1000, 500};
	private int bustoutThreshold = 500;
	private int lowChipThreshold = 750;
	/// <summary>
	/// Measured in seconds. The default 86400 is 24 hours.
	/// </summary>
	private int rebuyResetTime = 86400;

	private int rebuys
	{
		get
		{
			// Reading the count has a side effect: once the window since the last bustout has
			// expired, the stored count is reset before it is returned.
			if (GetCurrentTime() >= PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.bustoutTimeKey, BustoutTime) + rebuyResetTime) 
			{
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, 0);
			}
			return PersistentDataManager.GetBlobInt(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, 0);
		}
		set
		{
			// Comparing against the getter can itself trigger the expiry reset before the write.
			if (value != rebuys) 
			{
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.rebuyCountKey, value);
			}
		}
	}

	void Start()
	{
		SecureConfigHelper.getConfig(rebuyKey, ProcessRebuyConfig);
	}

	void Update()
	{
		
	}

	public void OnEnable()
	{
		Slot.OnSpinDoneNoWins += BustOutCheck;
		Slot.OnSpinInsufficentCredits += InsufficientCreditsCheck;
		Casino_BlackJack.GameplayController.OnBustedOutEvent += BJBustoutCheck;
	}

	public void OnDisable()
	{
		Slot.OnSpinDoneNoWins -= BustOutCheck;
		Slot.OnSpinInsufficentCredits -= InsufficientCreditsCheck;
		Casino_BlackJack.GameplayController.OnBustedOutEvent -= BJBustoutCheck;
	}

	private void ProcessRebuyConfig(string json)
	{
		// Marked as configured even when json is null, so the built-in defaults remain in use.
		configured = true;
		if(json != null)
		{
			var dict = (Dictionary<string, object>)Json.Deserialize(json);
			if(dict.ContainsKey("rebuyamounts"))
			{
				var tempList = (List<object>)dict["rebuyamounts"];
				RebuyAmounts.Clear ();
				foreach(object v in tempList)
				{
					// Each element must be a string. A numeric JSON value fails the cast and
					// throws.
					RebuyAmounts.Add(Convert.ToInt32((string)v));
				}
			}
			if(dict.ContainsKey("rebuyresethours"))
			{
				// Config gives hours and the field holds seconds, so "12" becomes 43200.
				rebuyResetTime = Convert.ToInt32((string)dict["rebuyresethours"]) * HOURTOSECONDS;
			}
			if(dict.ContainsKey("bustoutthreshold"))
			{
				bustoutThreshold = Convert.ToInt32((string)dict["bustoutthreshold"]);
			}
			if(dict.ContainsKey("lowchipthreshold"))
			{
				lowChipThreshold = Convert.ToInt32((string)dict["lowchipthreshold"]);
			}
		}
	}
	
	public bool isBusted()
	{
		return PersistentDataManager.GetChips() < bustoutThreshold;
	}

	public bool ShouldShowAdButton()
	{
		return isBusted() && rebuys < RebuyAmounts.Count;
	}

	private void BJBustoutCheck(bool enable)
	{
		if(enable)
		{
			BustoutCheckInt(BlackJackGame.Instance.GetVariantInfo().minBet);
		}
	}

	public void BustOutCheck()
	{
		// The method is invoked by name after 0.4 seconds, so renaming oldSlotBustoutCheck
		// silently stops the check.
		Invoke ("oldSlotBustoutCheck", 0.4f);
	}

	private void oldSlotBustoutCheck()
	{
		BustoutCheckInt (Slot.Instance.refs.credits.totalBet());
	}

	public void BustoutCheckInt(int minBet)
	{
		// A bustout needs chips below both the bet and bustoutThreshold. For example, 600 chips
		// with a 1000 bet and a threshold of 500 is not a bustout, but 600 <= 750 logs low chips.
		if ((PersistentDataManager.GetChips() < minBet) && isBusted())
		{
			AnalyticsHelper.LogBustout();
		}
		else if(PersistentDataManager.GetChips() <= lowChipThreshold)
		{
			AnalyticsHelper.LogLowChips();
		}
	}

	private void InsufficientCreditsCheck()
	{
		AnalyticsHelper.LogInsufficientchips();
		if(isBusted())
		{
			IAPDialog.OpenTag = "bustout";
			PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
		}
	}

	public int GetInterstitialReward()
	{
		// The index is clamped to the last amount. With 5 rebuys and 3 amounts it becomes 2,
		// giving 500. An empty list skips the lookup and returns 500.
		int index = Mathf.Min(rebuys, RebuyAmounts.Count - 1);
		if(RebuyAmounts.Count > 0)
		{
			return RebuyAmounts[index];
		}
		return 500;
	}

	public void ShowAwardDialog()
	{
		Debug.Log("showing rebuy interstitial");
		AnalyticsHelper.LogWatchStoreAd();
	}

	private void AwardDialogClosed()
	{
		BustoutTime = GetCurrentTime();
		PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.bustoutTimeKey, BustoutTime);
		// Increment goes through the getter and setter, so an expired count resets first and
		// becomes 1.
		rebuys++;
	}

	private static int GetCurrentTime()
	{
		return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}
