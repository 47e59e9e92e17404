/*
 * Builds one wheel wedge from a parsed config dictionary. backgroundSpriteName and the four
 * numeric keys must all be present, since the indexer throws on a missing key; chipAwardText is
 * optional.
 */
using System;
using System.Collections.Generic;

public class WedgeModel
{
	public long SegmentCount = 3;
	public long ChipAward;
	public long RespinAward;
	public long Weight = 1;
	public string ChipAwardText;
	public string BackgroundSpriteName;

	public int index = -1;

	public WedgeModel(Dictionary<string, object> config)
	{
		BackgroundSpriteName = config["backgroundSpriteName"] as string;
		if (config.ContainsKey("chipAwardText"))
		{
			ChipAwardText = config["chipAwardText"] as string;
		}
		ChipAward = GetLongFromConfig("chipAward", config);
		RespinAward = GetLongFromConfig("respinAward", config);
		SegmentCount = GetLongFromConfig("segmentCount", config);
		Weight = GetLongFromConfig("weight", config);
	}

	private long GetLongFromConfig(string key, Dictionary<string, object> config)
	{
		// Only a boxed long passes the as-cast; an int, a double or null gives 0.
		Nullable<long> nullableValue = config[key] as Nullable<long>;
		if (nullableValue.HasValue)
		{
			return (long)nullableValue;
		}
		return (long)0;
	}
	
	private float GetFloatFromConfig(string key, Dictionary<string, object> config)
	{
		Nullable<float> nullableValue = config[key] as Nullable<float>;
		if (nullableValue.HasValue)
		{
			return (float)nullableValue;
		}
		return (float)0;
	}
}
