// Stand-in for UnityEngine.Object: names, Unity's null semantics for destroyed objects, Instantiate
// (copies a hierarchy with its serialized fields), Destroy at frame end, FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal readonly int instanceId = Engine.NextId();
		string ownName = "";

		public virtual string name
		{
			// Reading the name of a destroyed object still gives it here, where Unity throws a
			// MissingReferenceException.
			get { return ownName; }
			set { ownName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other is not null && o is null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component)
				go = ((Component)target).gameObject;
			// as in Unity, only a root object (and so its whole hierarchy) is kept; a child is not
			if (go is not null && go.transform.parent is not null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else if (go is not null)
				go.keepOnLoad = true;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindLive(type))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindLive(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}

	}

	/// <summary>
	/// Only one of Unity's HideFlags members is defined here.
	/// </summary>
	public enum HideFlags
	{
		HideAndDontSave = 61
	}
}
