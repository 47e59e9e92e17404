// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject; Behaviour adds enabled,
// which sends OnEnable/OnDisable while the object is active.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awoken, started, enableCalled;

		public GameObject gameObject
		{
			get { return gameObjectValue; }
		}

		public Transform transform
		{
			get { return gameObjectValue is null ? null : gameObjectValue.transform; }
		}

		public override string name
		{
			get { return gameObjectValue is null ? base.name : gameObjectValue.name; }
			set
			{
				if (gameObjectValue is not null)
					gameObjectValue.name = value;
				else
					base.name = value;
			}
		}

		public string tag
		{
			get { return gameObjectValue.tag; }
			set { gameObjectValue.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObjectValue.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObjectValue.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return gameObjectValue.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectValue.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return gameObjectValue.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObjectValue.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return gameObjectValue.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			gameObjectValue.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObjectValue.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (!awoken || destroyed || gameObjectValue is null || !gameObjectValue.IsRunning)
					return;
				if (value)
					Engine.Enable(this);
				else
					Engine.Disable(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObjectValue is not null && gameObjectValue.activeInHierarchy; }
		}
	}
}
