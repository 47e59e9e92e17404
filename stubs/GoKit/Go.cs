// Stand-in for GoKit's Go: starts tweens and runs them on the frame clock from a hidden
// MonoBehaviour, created (kept across scenes) with the first tween; cleared on Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private static readonly List<GoTween> tweens = new List<GoTween>();
	private static GoKitRunner runner;

	static Go()
	{
		Engine.Resetting += delegate
		{
			tweens.Clear();
			runner = null;
		};
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = false;
		return Start(new GoTween(target, duration, config));
	}

	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = true;
		return Start(new GoTween(target, duration, config));
	}

	private static GoTween Start(GoTween tween)
	{
		if (runner == null)
		{
			GameObject host = new GameObject("GoKit");
			UnityEngine.Object.DontDestroyOnLoad(host);
			runner = host.AddComponent<GoKitRunner>();
		}
		tweens.Add(tween);
		return tween;
	}

	internal static void Advance(float deltaTime)
	{
		foreach (GoTween tween in tweens.ToArray())
		{
			bool done;
			try
			{
				done = tween.Advance(deltaTime);
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				done = true;
			}
			if (done)
			{
				tweens.Remove(tween);
			}
		}
	}
}

/// <summary>The per-frame hook of Go. FixedUpdate tweens also step here: the clock is fixed.</summary>
internal class GoKitRunner : MonoBehaviour
{
	private void Update()
	{
		Go.Advance(Time.deltaTime);
	}
}
