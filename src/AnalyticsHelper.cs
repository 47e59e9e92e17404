/*
 * Every public method ends in the private Log, which turns an event name and optional parameters
 * into one Debug log line; nothing is sent anywhere else. Events with a single value use the
 * key/value overload, which wraps that value in a one-entry dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's analytics events. Each is written to the log as "Analytics: name {key: value, ...}".
/// </summary>
public static class AnalyticsHelper
{
	private static void Log(string eventName, IDictionary<string, string> parameters = null)
	{
		// A null or empty parameter set logs the bare name. For example, LogStoreOpen("chips",
		// "low") gives "Analytics: store.open {store: chips, tag: low}".
		string text = parameters == null || parameters.Count == 0 ? string.Empty : " {" + string.Join(", ", parameters.Select(kv => kv.Key + ": " + kv.Value)) + "}";
		Debug.LogFormat("Analytics: {0}{1}", eventName, text);
	}

	private static void Log(string eventName, string key, object value)
	{
		// A null value is logged as the text "null". Enum values such as a tutorial step print by
		// their member name through ToString.
		Log(eventName, new Dictionary<string, string>() { { key, value == null ? "null" : value.ToString() } });
	}

	public static void LogLogin()
	{
		Log("login");
	}

	public static void LogFacebookConnected()
	{
		Log("facebook.connected");
	}

	public static void LogTutorialStep(PersistentDataManager.FTUEStates step)
	{
		Log("tutorial.step", "step", step);
	}

	public static void LogLoadComplete()
	{
		Log("load.complete");
	}

	public static void LogLobbySectionOpened(string section)
	{
		Log("lobby.section", "section", section);
	}

	public static void LobbyButtonClicked(string button, Dictionary<string, string> parameters)
	{
		Dictionary<string, string> all = new Dictionary<string, string>() { { "button", button } };
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> kv in parameters)
			{
				// The indexer overwrites rather than adding, so a caller's own "button" key
				// replaces the button argument instead of throwing on a duplicate key.
				all[kv.Key] = kv.Value;
			}
		}
		Log("lobby.button", all);
	}

	public static void LogStoreOpen(string store, string tag)
	{
		Log("store.open", new Dictionary<string, string>() { { "store", store }, { "tag", tag } });
	}

	public static void LogStoreNoPurchase()
	{
		Log("store.nopurchase");
	}

	public static void LogPurchase(string sku)
	{
		Log("purchase", "sku", sku);
	}

	public static void LogFreeChips(int amount)
	{
		Log("free.chips", "amount", amount);
	}

	public static void LogFreeItem(string item)
	{
		Log("free.item", "item", item);
	}

	public static void LogCharmActivated(string charm)
	{
		Log("charm.activated", "charm", charm);
	}

	public static void LogBustout()
	{
		Log("bustout");
	}

	public static void LogLowChips()
	{
		Log("lowchips");
	}

	public static void LogInsufficientchips()
	{
		Log("insufficientchips");
	}

	public static void LogWatchStoreAd()
	{
		Log("store.watchad");
	}

	public static void LogShare(int recipients)
	{
		Log("share", "recipients", recipients);
	}

	public static void UpdateUserProperties()
	{
		// Both preferences default to 1 when unset, so a player who never changed them is reported
		// as enabled.
		Log("user.properties", new Dictionary<string, string>() {
			{ "servernotifications_enabled", PlayerPrefs.GetInt("servernotifications_enabled", 1).ToString() },
			{ "localnotifications_enabled", PlayerPrefs.GetInt("localnotifications_enabled", 1).ToString() }
		});
	}

	public static void LogSpecificGamePlayEvent(string eventName, Dictionary<string, string> properties)
	{
		// The properties may be null; then only "gameplay." plus the event name is logged.
		Log("gameplay." + eventName, properties);
	}

	public static void BigSpinReturnBonus(int amount)
	{
		Log("bigspin.returnbonus", "amount", amount);
	}

	public static void BigSpinSocialBonus(int amount)
	{
		Log("bigspin.socialbonus", "amount", amount);
	}

	public static void BigSpinWinningsCollected(string spinType, int amount)
	{
		Log("bigspin.collected", new Dictionary<string, string>() { { "type", spinType }, { "amount", amount.ToString() } });
	}

	public static void BigSpinPurchased(string location)
	{
		Log("bigspin.purchased", "location", location);
	}

	public static void BigSpinPurchaseCanceled()
	{
		Log("bigspin.purchasecanceled");
	}
}
