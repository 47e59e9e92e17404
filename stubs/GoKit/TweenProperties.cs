// Stand-in for GoKit's tween properties (AbstractTweenProperty, Vector2TweenProperty,
// ColorTweenProperty and those behind the config's builders): each sets a named property or field
// of the target by reflection.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>Tweens a float, Vector2, Vector3 or Color member from its start to its end value.</summary>
public abstract class AbstractTweenProperty
{
	private readonly string name;
	private readonly object value;
	private readonly bool isRelative;
	private object target;
	private object start;
	private object end;

	internal AbstractTweenProperty(string name, object value, bool isRelative)
	{
		this.name = name;
		this.value = value;
		this.isRelative = isRelative;
	}

	internal virtual void Prepare(object target, bool isFrom)
	{
		this.target = target;
		object current = GoMember.Get(target, name);
		object other = GoValue.ConvertTo(value, current.GetType());
		if (isRelative)
		{
			other = GoValue.Add(current, other);
		}
		start = isFrom ? other : current;
		end = isFrom ? current : other;
	}

	internal virtual void Apply(float t)
	{
		GoMember.Set(target, name, GoValue.Lerp(start, end, t));
	}
}

/// <summary>The property behind floatProp, vector2Prop and scale.</summary>
internal class MemberTweenProperty : AbstractTweenProperty
{
	internal MemberTweenProperty(string name, object value, bool isRelative)
		: base(name, value, isRelative)
	{
	}
}

public class Vector2TweenProperty : AbstractTweenProperty
{
	public Vector2TweenProperty(string propertyName, Vector2 endValue, bool isRelative)
		: base(propertyName, endValue, isRelative)
	{
	}
}

public class ColorTweenProperty : AbstractTweenProperty
{
	public ColorTweenProperty(string propertyName, Color endValue, bool isRelative)
		: base(propertyName, endValue, isRelative)
	{
	}
}

internal class PositionPathTweenProperty : AbstractTweenProperty
{
	private readonly GoSpline path;
	private Transform target;

	internal PositionPathTweenProperty(GoSpline path)
		: base("position", null, false)
	{
		this.path = path;
	}

	internal override void Prepare(object target, bool isFrom)
	{
		// The isFrom flag is ignored, so the path always runs from its first point to its last;
		// GoKit's own path property reverses the nodes for a from tween.
		this.target = (Transform)target;
	}

	internal override void Apply(float t)
	{
		target.position = path.GetPoint(t);
	}
}

internal static class GoMember
{
	private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	internal static object Get(object target, string name)
	{
		PropertyInfo property = FindProperty(target, name);
		if (property != null)
		{
			return property.GetValue(target);
		}
		return FindField(target, name).GetValue(target);
	}

	internal static void Set(object target, string name, object value)
	{
		PropertyInfo property = FindProperty(target, name);
		if (property != null)
		{
			property.SetValue(target, GoValue.ConvertTo(value, property.PropertyType));
			return;
		}
		FieldInfo field = FindField(target, name);
		field.SetValue(target, GoValue.ConvertTo(value, field.FieldType));
	}

	private static PropertyInfo FindProperty(object target, string name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			PropertyInfo property = type.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
			if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
			{
				return property;
			}
		}
		return null;
	}

	private static FieldInfo FindField(object target, string name)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, Flags | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				return field;
			}
		}
		throw new ArgumentException("GoKit: " + target.GetType().Name + " has no property or field '" + name + "'");
	}
}

/// <summary>Arithmetic on the value kinds tweens move; the eased fraction may pass 0..1 (back).</summary>
internal static class GoValue
{
	internal static object ConvertTo(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
		{
			return value;
		}
		if (type == typeof(Vector3) && value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return new Vector3(v.x, v.y, 0f);
		}
		if (type == typeof(Vector2) && value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return new Vector2(v.x, v.y);
		}
		return Convert.ChangeType(value, type);
	}

	internal static object Add(object a, object b)
	{
		if (a is float)
		{
			return (float)a + (float)b;
		}
		if (a is Vector2)
		{
			Vector2 x = (Vector2)a, y = (Vector2)b;
			return new Vector2(x.x + y.x, x.y + y.y);
		}
		if (a is Vector3)
		{
			Vector3 x = (Vector3)a, y = (Vector3)b;
			return new Vector3(x.x + y.x, x.y + y.y, x.z + y.z);
		}
		if (a is Color)
		{
			Color x = (Color)a, y = (Color)b;
			return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
		throw new ArgumentException("GoKit cannot tween a " + a.GetType().Name);
	}

	internal static object Lerp(object a, object b, float t)
	{
		if (a is float)
		{
			return L((float)a, (float)b, t);
		}
		if (a is Vector2)
		{
			Vector2 x = (Vector2)a, y = (Vector2)b;
			return new Vector2(L(x.x, y.x, t), L(x.y, y.y, t));
		}
		if (a is Vector3)
		{
			Vector3 x = (Vector3)a, y = (Vector3)b;
			return new Vector3(L(x.x, y.x, t), L(x.y, y.y, t), L(x.z, y.z, t));
		}
		if (a is Color)
		{
			Color x = (Color)a, y = (Color)b;
			return new Color(L(x.r, y.r, t), L(x.g, y.g, t), L(x.b, y.b, t), L(x.a, y.a, t));
		}
		throw new ArgumentException("GoKit cannot tween a " + a.GetType().Name);
	}

	private static float L(float a, float b, float t)
	{
		return a + (b - a) * t;
	}
}
