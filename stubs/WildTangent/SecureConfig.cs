// Stand-in for WildTangent's SecureConfig: a session serves every file config/<name>.json at once
// under the key <name>_RELEASE (the environment the game asks for), on a later frame; no config
// folder raises the error event with code 404.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WildTangent;

public class SecureConfig : MonoBehaviour
{
	const string EnvironmentSuffix = "_RELEASE";
	static SecureConfig s_instance;

	public event SecureConfigsFoundHandler SecureConfigsFoundEvent;
	public event SecureConfigErrorHandler SecureConfigErrorEvent;

	int m_lateUpdates;
	int m_sessionAt = -1;

	static SecureConfig()
	{
		Engine.Resetting += () => s_instance = null;
	}

	public static SecureConfig Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("SecureConfig") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SecureConfig>();
			}
			return s_instance;
		}
	}

	public void BeginSession(string wtid)
	{
		Debug.LogFormat("SecureConfig: session for '{0}'", wtid);
		m_sessionAt = m_lateUpdates;
	}

	void Update()
	{
		if (m_sessionAt < 0 || m_lateUpdates <= m_sessionAt)
		{
			return;
		}
		m_sessionAt = -1;
		string folder = ConfigFolder.Find();
		if (folder == null)
		{
			Debug.LogError("SecureConfig: no config folder found");
			if (SecureConfigErrorEvent != null)
			{
				SecureConfigErrorEvent(true, 404);
			}
			return;
		}
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string file in Directory.GetFiles(folder, "*.json"))
		{
			string key = Path.GetFileNameWithoutExtension(file);
			if (!key.EndsWith(EnvironmentSuffix))
			{
				key += EnvironmentSuffix;
			}
			values[key] = File.ReadAllText(file);
		}
		if (SecureConfigsFoundEvent != null)
		{
			SecureConfigsFoundEvent(true, values);
		}
	}

	void LateUpdate()
	{
		m_lateUpdates++;
	}
}
