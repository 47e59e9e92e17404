/*
 * Holds a wheel's settings and its wedge list. Validate checks that the wedges' segment counts sum
 * to NumSegments. InitAnimationData keeps the dictionary entries of a parsed animation list, and
 * GetTotalWeight sums the wedge weights.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelModel
{
	public int TotalWeight;
	public int TargetSpinTime = 1500;
	public float MaxSpinSpeed = 3;
	public bool SpinClockwise = true;

	public int InitialReveseTime = 100;
	
	public int NumSegments;
	public List<WedgeModel> Wedges;
	public List<Dictionary<string, object>> AnimationConfig;
	public string FlipperType = "motion";

	public WheelModel()
	{
	}

	public bool Validate()
	{
		int totalAwardedForAllThresholds = 0;
		foreach (WedgeModel model in Wedges)
		{
			totalAwardedForAllThresholds += (int) model.SegmentCount;
		}
		// Example: wedges of 3, 3 and 2 segments pass only if NumSegments is 8.
		return totalAwardedForAllThresholds == NumSegments;
	}

	public void InitAnimationData(object animData)
	{
		// Replaced on every call. Anything other than a list leaves it empty, and non-dictionary
		// items are skipped.
		AnimationConfig = new List<Dictionary<string, object>>();
		if (animData != null)
		{
			List<object> data = animData as List<object>;
			if (data != null)
			{
				foreach (object animationConfig in data)
				{
					if (animationConfig is Dictionary<string, object>)
					{
						AnimationConfig.Add(animationConfig as Dictionary<string, object>);
					}
				}
			}
		}
	}

	/// <summary>
	/// Computed on each call; the TotalWeight field is not assigned here.
	/// </summary>
	public int GetTotalWeight()
	{
		int totalWeight = 0;

		foreach (WedgeModel wedge in Wedges)
		{
			totalWeight += (int)wedge.Weight;
		}

		return totalWeight;
	}
}
