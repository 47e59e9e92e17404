// Stand-in for GoKit's GoTweenConfig: the fluent list of properties, ease, delay, direction and
// callbacks of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	public bool isFrom;

	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal float delay;
	internal GoEaseType easeType = GoEaseType.Linear;
	internal Action<AbstractGoTween> onBeginAction;
	internal Action<AbstractGoTween> onCompleteAction;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProp)
	{
		properties.Add(tweenProp);
		return this;
	}

	/// <summary>Moves a Transform's position along the spline's points.</summary>
	public GoTweenConfig positionPath(GoSpline path)
	{
		return addTweenProperty(new PositionPathTweenProperty(path));
	}

	/// <summary>Tweens the Transform's localScale to endValue on every axis.</summary>
	public GoTweenConfig scale(float endValue)
	{
		return addTweenProperty(new MemberTweenProperty("localScale", new Vector3(endValue, endValue, endValue), false));
	}

	public GoTweenConfig floatProp(string propertyName, float endValue)
	{
		return addTweenProperty(new MemberTweenProperty(propertyName, endValue, false));
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue)
	{
		return addTweenProperty(new MemberTweenProperty(propertyName, endValue, false));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	/// <summary>Every update type steps on the same fixed frame clock here.</summary>
	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig setIsTo()
	{
		isFrom = false;
		return this;
	}

	public GoTweenConfig onBegin(Action<AbstractGoTween> onBegin)
	{
		onBeginAction = onBegin;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteAction = onComplete;
		return this;
	}
}
