/// <summary>
/// Holds the blob ID and user ID key for Swrve settings data.
/// </summary>
public class SwrveSettingsKeys {
	public static readonly string BlobID    = "SwrveSettings";
	public static readonly string userID = "userID";
}
