using System;
using UnityEngine;

/// <summary>
/// Rewarded video ads, by ad config id. There is no ad network, so no video is ever available: a
/// request to play reports FAILED at once.
/// </summary>
public class VideoAdManager : MonoBehaviour
{
	public enum VideoAdResultEnum
	{
		COMPLETED,
		FAILED,
	}

	public bool IsV4VCAdAvailable(string adConfigID)
	{
		return false;
	}

	/// <summary>
	/// With no ad coming, there is no time to wait for.
	/// </summary>
	public int SecondsUntilVideoAvailable(string adConfigID)
	{
		return 0;
	}

	public void PlayVideoAd(string adConfigID, Action<VideoAdResultEnum> callback)
	{
		Debug.LogFormat("VideoAdManager: no video ad available for {0}", adConfigID);
		if (callback != null)
		{
			callback(VideoAdResultEnum.FAILED);
		}
	}
}
