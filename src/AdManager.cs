using UnityEngine;

/// <summary>
/// Banner and interstitial ads. There is no ad network: a banner is a flag that is up while banners
/// are enabled and shown, and no interstitial is ever available.
/// </summary>
public class AdManager : GenericSingletonMonoBehaviour<AdManager>
{
	private bool m_bannerShowing;

	public static new AdManager Instance
	{
		get { return GenericSingletonMonoBehaviour<AdManager>.Instance; }
	}

	public bool BannerAdsEnabled { get; set; }

	public void ShowBannerAds()
	{
		m_bannerShowing = BannerAdsEnabled;
	}

	public void HideBannerAds()
	{
		m_bannerShowing = false;
	}

	public void ShowInterstitial(bool force)
	{
		Debug.Log("AdManager: no interstitial available");
	}
}
