// Stand-in for GoKit's GoSpline: a path through points, followed at even speed along its straight
// segments.
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	private readonly List<Vector3> points;

	public GoSpline(List<Vector3> nodes)
	{
		points = new List<Vector3>(nodes);
	}

	/// <summary>The point at fraction t (0..1) of the path's length.</summary>
	internal Vector3 GetPoint(float t)
	{
		if (points.Count == 0)
		{
			return Vector3.zero;
		}
		float total = 0f;
		for (int i = 1; i < points.Count; i++)
		{
			total += Vector3.Distance(points[i - 1], points[i]);
		}
		float left = Mathf.Clamp01(t) * total;
		for (int i = 1; i < points.Count; i++)
		{
			float length = Vector3.Distance(points[i - 1], points[i]);
			if (left <= length && length > 0f)
			{
				return Vector3.Lerp(points[i - 1], points[i], left / length);
			}
			left -= length;
		}
		return points[points.Count - 1];
	}
}
