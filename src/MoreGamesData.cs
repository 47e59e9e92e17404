/*
 * Describes one entry in a list of other games: its icon source, its name and its store links. The
 * full constructor builds the Android link by adding a referrer parameter that carries source and
 * medium tags. The parameterless constructor yields an empty entry whose icon is marked as coming
 * from resources. All state is set once and then exposed read-only.
 */
using UnityEngine;
using System.Text;

public class MoreGamesData
{
	public const string DATADEFINEKEY = "MoreGamesList";

	public const string ISFROMRESKEY = "game_ico_from_res";
	public const string GAMEICOKEY = "game_ico_url";
	public const string GAMENAMEKEY = "game_name";
	public const string GAMEURLKEYANDROID = "game_url_market";
	public const string GAMEURLKEYANDROIDCAMPAIGN = "game_url_market_utm_medium";
	public const string GAMEURLKEYANDROIDSOURCE = "game_url_market_utm_source";
	public const string GAMEURLKEYIOS = "game_url_appstore";

	private string imageUrl;
	private bool isFromResourceFolder;
	private string gameName;
	private string gameMarketUrl;
	private string gameMarketUrlIOS;

	public MoreGamesData()
	{
		imageUrl = string.Empty;
		isFromResourceFolder = true;
		gameName = string.Empty;
		gameMarketUrl = gameMarketUrlIOS = string.Empty;
	}

	/// <summary>
	/// Only the Android URL gets tracking parameters; the iOS URL is stored exactly as passed.
	/// </summary>
	public MoreGamesData(string imageUrl, bool isFromResourceFolder, string gameName, string gameMarketUrl, string gameMarketSource, string gameMarketCampaign, string gameMarketUrlIOS)
	{
		this.imageUrl = imageUrl;
		this.isFromResourceFolder = isFromResourceFolder;
		this.gameName = gameName;
		// Example: base "U", source "s", campaign "c" yields
		// "U&referrer=utm_source%3Ds%26utm_medium%3Dc". Because %3D and %26 are the encoded '='
		// and '&', the inner tags stay inside the one referrer value, and the base URL is joined
		// with '&'.
		StringBuilder sb = new StringBuilder(gameMarketUrl);
		sb.Append("&referrer=");
		sb.Append("utm_source%3D");
		sb.Append(gameMarketSource);
		sb.Append("%26");
		sb.Append("utm_medium%3D");
		sb.Append(gameMarketCampaign);
		this.gameMarketUrl = sb.ToString();
		this.gameMarketUrlIOS = gameMarketUrlIOS;
	}

	public bool IsFromResource { get { return isFromResourceFolder; } }

	public string ImageURL { get { return imageUrl; } }

	public string GameName { get { return gameName; } }

	public string GameMarketURL { get { return gameMarketUrl; } }

	public string GameMarketURLIOS { get { return gameMarketUrlIOS; } }
}
