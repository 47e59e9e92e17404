/// <summary>
/// Holds the blob ID and volume key names for UI settings.
/// </summary>
public class UISettingsKeys {
	public static readonly string BlobID    = "UISettings";

	public static readonly string MusicVolume = "musicVolume";
	public static readonly string SFXVolume = "sfxVolume";
}
