/*
 * Lobby tile that logs analytics and then opens a deep link on tap. A gamelocation of "url" opens
 * "url_" followed by the url; any other value is passed to Deeplinking.Open unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialLobbyButton : LobbyGridButton {
	
	public string gamelocation { get; set; }

	public string url { get; set; }

	protected  override bool OnUp() 
	{
		if( !base.OnUp() )
			return false;
		
		if(GetType() == typeof(SpecialLobbyButton)) {
			Dictionary<string, string> param = new Dictionary<string,string>();
			param.Add("gamelocation", gamelocation);
			param.Add("url", url == null ? "NA" : url);
			AnalyticsHelper.LobbyButtonClicked(GetType().ToString(), param);
		}

		if (gamelocation == "url")
			Deeplinking.Open(string.Format("url_{0}", url));
		else 
			Deeplinking.Open(gamelocation);

		return true;
	}
}
