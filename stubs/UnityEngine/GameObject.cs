// Stand-in for UnityEngine.GameObject: a named object with a Transform and components, active state
// cascading OnEnable/OnDisable, component look-ups, finding by tag, and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool assetRoot;
		Transform transformValue;

		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			Engine.RegisterObject(this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t is not null; t = t.parentValue)
					if (!t.gameObjectValue.activeSelfValue)
						return false;
				return true;
			}
		}

		internal bool IsAsset
		{
			get { return transformValue.root.gameObjectValue.assetRoot; }
		}

		// live (in a scene, not destroyed) and active in the hierarchy: the state that gets lifecycle calls
		internal bool IsRunning
		{
			get { return !destroyed && activeInHierarchy && !IsAsset; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			List<KeyValuePair<GameObject, bool>> before = Engine.ActiveSnapshot(this);
			activeSelfValue = value;
			Engine.ApplyActivation(before);
		}

		/// <summary>
		/// Compares the strings plainly, while Unity reports an error for a tag that is not
		/// defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
				return transformValue;
			if (type == typeof(RectTransform))
			{
				if (!(transformValue is RectTransform))
					ReplaceTransform(new RectTransform());
				return transformValue;
			}
			Component c = Engine.CreateComponent(type, this);
			if (c is not null)
				Engine.WakeIfRunning(c);
			return c;
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = transformValue;
			t.gameObjectValue = this;
			t.localPositionValue = old.localPositionValue;
			t.localRotationValue = old.localRotationValue;
			t.localScaleValue = old.localScaleValue;
			t.parentValue = old.parentValue;
			if (old.parentValue is not null)
				old.parentValue.children[old.parentValue.children.IndexOf(old)] = t;
			foreach (Transform child in old.children)
			{
				child.parentValue = t;
				t.children.Add(child);
			}
			old.children.Clear();
			old.destroyed = true;
			components[0] = t;
			transformValue = t;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (Component c in InChildren(typeof(T), includeInactive))
				return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in InChildren(typeof(T), includeInactive))
				list.Add((T)(object)c);
			return list.ToArray();
		}

		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			foreach (Transform t in transformValue.Subtree())
			{
				GameObject go = t.gameObjectValue;
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		public T GetComponentInParent<T>()
		{
			foreach (Component c in InParent(typeof(T), false))
				return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (Component c in InParent(typeof(T), includeInactive))
				list.Add((T)(object)c);
			return list.ToArray();
		}

		IEnumerable<Component> InParent(Type type, bool includeInactive)
		{
			for (Transform t = transformValue; t is not null; t = t.parentValue)
			{
				GameObject go = t.gameObjectValue;
				if (!includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.Message(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag string is accepted and an unknown one gives an empty array, whereas Unity
			// throws for a tag that is not defined.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.tag == tag)
					list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
