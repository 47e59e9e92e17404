// Stand-in for HOTween's Tweener: moves the target's named properties or fields (found by
// reflection) over the duration after the delay, loop by loop, then calls its callbacks.
using System;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		private readonly object target;
		private readonly float duration;
		private readonly TweenParms parms;
		private float elapsed;
		private bool started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			elapsed = -parms.delay;
		}

		internal bool RunsInLateUpdate
		{
			get { return parms.updateType == UpdateType.LateUpdate; }
		}

		public void ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback)
		{
			if (callbackType == CallbackType.OnComplete)
			{
				parms.onComplete = callback;
			}
		}

		/// <summary>Moves the tween on; true once it has completed, or its target was destroyed.</summary>
		internal bool Advance()
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if (target == null || (!ReferenceEquals(unityTarget, null) && unityTarget == null))
			{
				return true;
			}
			elapsed += parms.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
			if (elapsed < 0f)
			{
				return false;
			}
			if (!started)
			{
				started = true;
				if (parms.onStart != null)
				{
					parms.onStart();
				}
				foreach (TweenedMember member in parms.props)
				{
					member.Prepare(target);
				}
			}
			// A loop count below 1 runs once here; in HOTween, Loops(-1) repeats the tween
			// forever.
			int loops = Math.Max(1, parms.loops);
			float total = duration * loops;
			bool finished = elapsed >= total;
			float t = 1f;
			int loop = loops - 1;
			if (!finished && duration > 0f)
			{
				loop = (int)(elapsed / duration);
				t = (elapsed - loop * duration) / duration;
			}
			if (parms.loopType == LoopType.Yoyo && loop % 2 == 1)
			{
				t = 1f - t;
			}
			float eased = HOTweenEasing.Apply(parms.easeType, t);
			foreach (TweenedMember member in parms.props)
			{
				member.Apply(eased);
			}
			if (!finished)
			{
				return false;
			}
			if (parms.onComplete != null)
			{
				parms.onComplete();
			}
			return true;
		}
	}

	internal static class HOTweenEasing
	{
		private const float Overshoot = 1.70158f * 1.525f;

		internal static float Apply(EaseType ease, float t)
		{
			if (ease != EaseType.EaseInOutBack)
			{
				return t;
			}
			t *= 2f;
			if (t < 1f)
			{
				return 0.5f * (t * t * ((Overshoot + 1f) * t - Overshoot));
			}
			t -= 2f;
			return 0.5f * (t * t * ((Overshoot + 1f) * t + Overshoot) + 2f);
		}
	}

	/// <summary>One tweened property or field: float, Vector2, Vector3 or Color.</summary>
	internal class TweenedMember
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private readonly string name;
		private readonly object endValue;
		private readonly bool isRelative;
		private object target;
		private PropertyInfo property;
		private FieldInfo field;
		private float[] start;
		private float[] end;
		private Type valueType;

		internal TweenedMember(string name, object endValue, bool isRelative)
		{
			this.name = name;
			this.endValue = endValue;
			this.isRelative = isRelative;
		}

		internal void Prepare(object target)
		{
			this.target = target;
			for (Type type = target.GetType(); type != null && property == null && field == null; type = type.BaseType)
			{
				property = type.GetProperty(name, Flags);
				if (property != null && !(property.CanRead && property.CanWrite))
				{
					property = null;
				}
				field = property == null ? type.GetField(name, Flags) : null;
			}
			if (property == null && field == null)
			{
				throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field '" + name + "'");
			}
			valueType = property != null ? property.PropertyType : field.FieldType;
			start = ToFloats(property != null ? property.GetValue(target) : field.GetValue(target));
			end = ToFloats(endValue);
			Array.Resize(ref end, start.Length);
			if (isRelative)
			{
				for (int i = 0; i < end.Length; i++)
				{
					end[i] += start[i];
				}
			}
		}

		internal void Apply(float t)
		{
			float[] now = new float[start.Length];
			for (int i = 0; i < now.Length; i++)
			{
				now[i] = start[i] + (end[i] - start[i]) * t;
			}
			object value = FromFloats(now, valueType);
			if (property != null)
			{
				property.SetValue(target, value);
			}
			else
			{
				field.SetValue(target, value);
			}
		}

		private static float[] ToFloats(object value)
		{
			if (value is Vector2)
			{
				Vector2 v = (Vector2)value;
				return new float[] { v.x, v.y };
			}
			if (value is Vector3)
			{
				Vector3 v = (Vector3)value;
				return new float[] { v.x, v.y, v.z };
			}
			if (value is Color)
			{
				Color c = (Color)value;
				return new float[] { c.r, c.g, c.b, c.a };
			}
			// Any value other than Vector2, Vector3 or Color goes through Convert.ToSingle, so a
			// Quaternion, Vector4 or Rect member, which HOTween tweens through its plugins, throws
			// here.
			return new float[] { Convert.ToSingle(value) };
		}

		private static object FromFloats(float[] f, Type type)
		{
			if (type == typeof(Vector2))
			{
				return new Vector2(f[0], f[1]);
			}
			if (type == typeof(Vector3))
			{
				return new Vector3(f[0], f[1], f[2]);
			}
			if (type == typeof(Color))
			{
				return new Color(f[0], f[1], f[2], f[3]);
			}
			return Convert.ChangeType(f[0], type);
		}
	}
}
