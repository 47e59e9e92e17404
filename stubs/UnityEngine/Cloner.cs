// Stand-in for Unity's object copy behind Instantiate: copies a GameObject hierarchy with its
// components' serialized fields; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<KeyValuePair<Type, bool>, List<FieldInfo>> fieldCache = new Dictionary<KeyValuePair<Type, bool>, List<FieldInfo>>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go is null && comp is null)
			{
				// A shallow copy here: every list or object the original refers to is shared with
				// it. Unity copies such an object through serialization, so the copy's lists are
				// new.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			Transform rt = root.transform;
			if (position.HasValue)
				rt.position = position.Value;
			if (rotation.HasValue)
				rt.rotation = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, pair.Key.GetType().Assembly == typeof(Object).Assembly);
			foreach (Transform t in new List<Transform>(rt.Subtree()))
				foreach (Component c in t.gameObject.components.ToArray())
					Engine.WakeIfRunning(c);
			return go is not null ? root : map[comp];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			copy.hideFlags = source.hideFlags;
			Transform st = source.transform;
			if (st is RectTransform)
			{
				copy.ReplaceTransform(new RectTransform());
				((RectTransform)copy.transform).CopyRect((RectTransform)st);
			}
			Transform ct = copy.transform;
			ct.localPositionValue = st.localPositionValue;
			ct.localRotationValue = st.localRotationValue;
			ct.localScaleValue = st.localScaleValue;
			map[st] = ct;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = Engine.CreateComponent(c.GetType(), copy, false);
				map[c] = cc;
				Behaviour b = c as Behaviour;
				if (b is not null)
					((Behaviour)cc).enabledValue = b.enabledValue;
			}
			foreach (Transform child in st.children)
			{
				GameObject cg = CopyTree(child.gameObject, map);
				cg.transform.SetParentRaw(ct);
			}
			return copy;
		}

		// the fields Unity would serialize: public or [SerializeField], not static, not readonly, not
		// [NonSerialized]; for the stand-in components (this assembly) private fields too, so that their
		// values (text, colour...) follow the copy. Plain non-[Serializable] objects are never shared.
		static List<FieldInfo> FieldsOf(Type type, bool all)
		{
			List<FieldInfo> list;
			KeyValuePair<Type, bool> key = new KeyValuePair<Type, bool>(type, all);
			if (fieldCache.TryGetValue(key, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t is not null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// With all set, readonly and [NonSerialized] fields are copied too, and
					// Unity's copy never carries those over.
					if (f.IsNotSerialized && !all)
						continue;
					if (!all && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
						continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					list.Add(f);
				}
			fieldCache[key] = list;
			return list;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
		{
			foreach (FieldInfo f in FieldsOf(from.GetType(), all))
			{
				object value = f.GetValue(from);
				object copied;
				if (CopyValue(f.FieldType, value, map, 0, out copied))
					f.SetValue(to, copied);
			}
		}

		static bool Serializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface;
		}

		// false: leave the copy's own (constructor) value
		static bool CopyValue(Type type, object value, Dictionary<Object, Object> map, int depth, out object copied)
		{
			copied = value;
			// A null stays null here. Unity's serializer gives a null array, List or
			// [Serializable] class field a new, empty value instead.
			if (value is null || value is string || type.IsPrimitive || type.IsEnum)
				return true;
			Object o = value as Object;
			if (o is not null)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
					copied = mapped;
				return true;
			}
			if (depth > 8)
				return false;
			Type vt = value.GetType();
			if (vt.IsArray)
			{
				Array src = (Array)value;
				Type et = vt.GetElementType();
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e;
					if (CopyValue(et, src.GetValue(i), map, depth + 1, out e))
						dst.SetValue(e, i);
				}
				copied = dst;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(vt);
				foreach (object item in src)
				{
					object e;
					dst.Add(CopyValue(et, item, map, depth + 1, out e) ? e : (et.IsValueType ? Activator.CreateInstance(et) : null));
				}
				copied = dst;
				return true;
			}
			// The copy follows the value's own runtime class, so a derived instance in a
			// base-class field stays derived. Unity serializes by the field's declared type and
			// would drop the derived part.
			if (Serializable(vt) && vt.Assembly != typeof(object).Assembly)
			{
				object dst;
				if (vt.IsValueType)
					dst = Activator.CreateInstance(vt);
				else
				{
					ConstructorInfo ctor = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					dst = ctor is not null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(vt);
				}
				foreach (FieldInfo f in FieldsOf(vt, false))
				{
					object e;
					if (CopyValue(f.FieldType, f.GetValue(value), map, depth + 1, out e))
						f.SetValue(dst, e);
				}
				copied = dst;
				return true;
			}
			return vt.IsValueType;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return RuntimeHelpers.GetHashCode(o);
			}
		}
	}
}
