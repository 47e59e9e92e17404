/*
 * Wraps a SecureConfig session. Start subscribes to its events and begins the session. getConfig
 * appends "_RELEASE" to the name and answers at once when Ready; otherwise it queues the callback
 * under that key. When configs arrive, the whole dictionary is stored, Ready is set, and every
 * queued callback runs with its value, or null for a missing key, before the queue is cleared.
 * Errors show a network dialog, and only one at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class SecureConfigHelper : MonoBehaviour 
{
	[SerializeField] private string WTID;
	private static Dictionary<string, string> configs = null;
	private static Dictionary<string, List<Action<string>>> callbacks = new Dictionary<string, List<Action<string>>>(); 
	public static bool Ready { get; private set; }
	private const string environmentString = "_RELEASE";
	// Use this for initialization
	void Start () 
	{
		Debug.Log("attaching SecureConfig callbacks");
		SecureConfig.Instance.SecureConfigsFoundEvent += SecureConfigsFound;
		SecureConfig.Instance.SecureConfigErrorEvent += SecureConfigError;
		Debug.Log("startingSecureConfig session");
		SecureConfig.Instance.BeginSession(WTID);
	}

	public static void getConfig(string name, Action<string> callback)
	{
		// For example, "sc-rebuys" is looked up as "sc-rebuys_RELEASE".
		name += environmentString;
		if(Ready)
		{
			string val;
			configs.TryGetValue(name, out val);
			callback(val);
		}else
		{
			addCallback(name, callback);
		}
	}

	/// <summary>
	/// Set while the error dialog is open so repeated errors don't stack dialogs. ErrorClosed
	/// resets it.
	/// </summary>
	static bool errorOpen = false;

	static void addCallback(string key, Action<string> callback)
	{
		if(!callbacks.ContainsKey(key))
		{
			callbacks.Add(key, new List<Action<string>>());
		}
		callbacks[key].Add(callback);
	}

	private static void processCallbacks()
	{
		foreach(KeyValuePair<string, List<Action<string>>> kvp in callbacks)
		{
			foreach(Action<string> callback in kvp.Value)
			{
				string val;
				configs.TryGetValue(kvp.Key, out val);
				callback(val);
			}
		}
		callbacks.Clear();
	}

	private static void SecureConfigError(bool fromNetwork, int resultCode)
	{
		Debug.LogErrorFormat("Secure Config Error code: {0}", resultCode.ToString());
		if(!errorOpen)
		{
			errorOpen = true;
			DialogFactory.Instance.ShowDialog(DialogFactory.DialogType.DLG_NETWORK_ERROR, null, ErrorClosed);
		}
	}

	private static void ErrorClosed()
	{
		errorOpen = false;
	}

	private static void SecureConfigsFound(bool fromNetwork, Dictionary<string, string> values)
	{
		Debug.Log("The SecureConfigsFound event occurred with the following data:");
		foreach(KeyValuePair<string, string> kvp in values) 
		{
			Debug.Log("SecureConfig named " + kvp.Key);
		}
		// Replaces any earlier set whole. A key absent from the new set reads as null.
		configs = values;
		Ready = true;
		processCallbacks();
	}
}
