using System;
using UnityEngine;

/// <summary>
/// Shorthands for moving and parenting objects, and the current time in Unix seconds.
/// </summary>
public static class GameObjectExtensions
{
	public static void SetParent(this GameObject obj, Transform parent)
	{
		obj.transform.SetParent(parent, false);
	}

	public static void SetPosX(this Transform t, float x)
	{
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}

	public static void SetLocalPosX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 s = t.localScale;
		s.x = x;
		t.localScale = s;
	}

	public static void SetLocalScaleY(this Transform t, float y)
	{
		Vector3 s = t.localScale;
		s.y = y;
		t.localScale = s;
	}

	/// <summary>
	/// Keeps the local z.
	/// </summary>
	public static void SetLocalPosition2D(this Transform t, Vector2 pos)
	{
		t.localPosition = new Vector3(pos.x, pos.y, t.localPosition.z);
	}

	/// <summary>
	/// Seconds since the Unix epoch; the object is not used, so callers pass null.
	/// </summary>
	public static int GetCurrentTime(this GameObject obj)
	{
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}
