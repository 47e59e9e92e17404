// Stand-in for WildTangent's analytics (WTAManager): every event sent is written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WTAManager
{
	static readonly WTAManager s_instance = new WTAManager();

	public static WTAManager Instance
	{
		get { return s_instance; }
	}

	public void Send(string type, string category, Dictionary<string, int> counts, Dictionary<string, string> payload)
	{
		Debug.LogFormat("Analytics [{0}/{1}] {2}{3}", type, category,
			counts == null ? string.Empty : string.Join(", ", counts.Select(kv => kv.Key + "=" + kv.Value)),
			payload == null || payload.Count == 0 ? string.Empty : " {" + string.Join(", ", payload.Select(kv => kv.Key + ": " + kv.Value)) + "}");
	}
}
