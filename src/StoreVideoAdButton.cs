using UnityEngine;

/// <summary>
/// A store entry that pays its SKU for watching a video ad (the SKU id is the ad config id).
/// </summary>
public class StoreVideoAdButton : MonoBehaviour
{
	public SKU sku;

	public void Watch()
	{
		PersistentObjects.Instance.GetVideoAdManager().PlayVideoAd(sku.Id, OnVideoAdComplete);
	}

	private void OnVideoAdComplete(VideoAdManager.VideoAdResultEnum result)
	{
		if (result == VideoAdManager.VideoAdResultEnum.COMPLETED)
		{
			SKUManager.GrantSKUReward(sku.Id);
		}
	}
}
