/// <summary>
/// Holds the blob ID and the key names under which ad settings are stored, including a prefix for
/// video ad start-time keys.
/// </summary>
public class AdDataKeys {
	public static readonly string BlobID                = "AdData";
	
	public static readonly string BannerAdsEnabledKey   = "BannerAdsEnabled";
	public static readonly string InterstitialAdsEnabledKey   = "InterstitialAdsEnabled";
	public static readonly string AdStartTimeKey        = "AdStartTime";
	public static readonly string VideoAdTimeKeyPrefix = "VideoAdStartTime";
}
