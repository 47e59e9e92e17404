// Stand-in for GoKit's AbstractGoTween and GoTween: a tween of a target's properties over a
// duration after a delay, with begin and complete callbacks.
using System;
using UnityEngine;

public abstract class AbstractGoTween
{
}

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }

	private readonly float duration;
	private readonly GoTweenConfig config;
	private float elapsed;
	private bool started;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		elapsed = -config.delay;
	}

	/// <summary>Moves the tween on; true once it has completed, or its target was destroyed.</summary>
	internal bool Advance(float deltaTime)
	{
		UnityEngine.Object unityTarget = target as UnityEngine.Object;
		if (target == null || (!ReferenceEquals(unityTarget, null) && unityTarget == null))
		{
			return true;
		}
		elapsed += deltaTime;
		if (elapsed < 0f)
		{
			return false;
		}
		if (!started)
		{
			started = true;
			foreach (AbstractTweenProperty property in config.properties)
			{
				property.Prepare(target, config.isFrom);
			}
			if (config.onBeginAction != null)
			{
				config.onBeginAction(this);
			}
		}
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		float eased = GoEasing.Apply(config.easeType, t);
		foreach (AbstractTweenProperty property in config.properties)
		{
			property.Apply(eased);
		}
		if (t < 1f)
		{
			return false;
		}
		if (config.onCompleteAction != null)
		{
			config.onCompleteAction(this);
		}
		return true;
	}
}

/// <summary>
/// Only three ease types exist here, while GoKit's GoEaseType offers many more.
/// </summary>
public enum GoEaseType
{
	Linear,
	BackIn,
	BackOut
}

/// <summary>
/// GoKit also has Update, LateUpdate and TimeScaleIndependentUpdate; this stub keeps only
/// FixedUpdate.
/// </summary>
public enum GoUpdateType
{
	FixedUpdate
}

internal static class GoEasing
{
	private const float Overshoot = 1.70158f;

	internal static float Apply(GoEaseType ease, float t)
	{
		switch (ease)
		{
			case GoEaseType.BackIn:
				return t * t * ((Overshoot + 1f) * t - Overshoot);
			case GoEaseType.BackOut:
				t -= 1f;
				return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
			default:
				return t;
		}
	}
}
