// The host's side of the engine stand-in (not a Unity type): plays frames (Start, Update, coroutines,
// LateUpdate, invokes, destroys, scene loads), calls lifecycle methods found by name, holds the world.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		static int lastId;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static bool building;
		static readonly List<Component> pendingWake = new List<Component>();

		public static int ExceptionCount { get; private set; }

		public static bool QuitRequested { get; internal set; }

		// other stand-ins clear their own static state here
		public static event Action Resetting;

		internal static int NextId()
		{
			return ++lastId;
		}

		// ---- the world ----

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			pendingWake.Clear();
			building = false;
			coroutines.Clear();
			invokes.Clear();
			scenes.Clear();
			activeScene = -1;
			pendingScene = -1;
			pendingOp = null;
			Time.ResetClock();
			PlayerPrefs.Forget();
			Random.Reseed();
			ExceptionCount = 0;
			QuitRequested = false;
			Application.targetFrameRate = -1;
			Action handlers = Resetting;
			if (handlers is not null)
				handlers();
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.assetRoot = true;
			return go;
		}

		public static IEnumerable<GameObject> RootObjects
		{
			get { return objects.Where(go => !go.destroyed && go.transform.parentValue is null && !go.assetRoot).ToList(); }
		}

		internal static void RegisterObject(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.IsAsset)
					yield return go;
		}

		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// ---- components and their lifecycle ----

		internal static Component CreateComponent(Type type, GameObject go, bool addRequired = true)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Cannot add component of type '" + type.Name + "': it is not a concrete Component.");
				return null;
			}
			if (addRequired)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (Type t in new[] { rc.m_Type0, rc.m_Type1 })
						if (t is not null && go.GetComponent(t) is null && !t.IsAbstract)
							go.AddComponent(t);
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.gameObjectValue = go;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (ctor is not null)
					ctor.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException);
			}
			go.components.Add(c);
			components.Add(c);
			return c;
		}

		internal static void WakeIfRunning(Component c)
		{
			if (building)
				pendingWake.Add(c);
			else if (!c.destroyed && c.gameObjectValue.IsRunning)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObjectValue.IsRunning)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, Life.Of(c).Awake);
				if (c.destroyed || !c.gameObjectValue.IsRunning)
					return;
			}
			Behaviour b = c as Behaviour;
			if (b is not null && b.enabledValue)
				Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.enableCalled)
				return;
			b.enableCalled = true;
			Call(b, Life.Of(b).OnEnable);
		}

		internal static void Disable(Component c)
		{
			if (!c.enableCalled)
				return;
			c.enableCalled = false;
			Call(c, Life.Of(c).OnDisable);
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveSnapshot(GameObject go)
		{
			List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
			foreach (Transform t in go.transform.Subtree())
				list.Add(new KeyValuePair<GameObject, bool>(t.gameObjectValue, t.gameObjectValue.IsRunning));
			return list;
		}

		internal static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (KeyValuePair<GameObject, bool> entry in before)
			{
				GameObject go = entry.Key;
				bool now = go.IsRunning;
				if (now == entry.Value)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					if (now)
						WakeIfRunning(c);
					else
					{
						Disable(c);
						if (c is MonoBehaviour)
							StopCoroutines((MonoBehaviour)c, x => true);
					}
				}
			}
		}

		static bool Runs(Component c)
		{
			Behaviour b = c as Behaviour;
			return b is not null && !b.destroyed && b.enabledValue && b.gameObjectValue.IsRunning;
		}

		internal static object Call(Object target, MethodInfo method, params object[] args)
		{
			if (method is null)
				return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return null;
		}

		internal static void ReportException(Exception e)
		{
			ExceptionCount++;
			Debug.LogException(e);
		}

		// lifecycle methods of a component class, found by name (private ones too) and cached per type
		internal sealed class Life
		{
			static readonly Dictionary<Type, Life> cache = new Dictionary<Type, Life>();
			/// <summary>
			/// Only these methods are looked up, so this stub never calls FixedUpdate, OnGUI,
			/// collision or trigger callbacks and the like, unlike Unity.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
			public MethodInfo OnApplicationPause, OnApplicationQuit, OnApplicationFocus, OnLevelWasLoaded;

			public static Life Of(Component c)
			{
				Type type = c.GetType();
				Life life;
				if (!cache.TryGetValue(type, out life))
				{
					life = new Life();
					life.Awake = Find(type, "Awake");
					life.OnEnable = Find(type, "OnEnable");
					life.Start = Find(type, "Start");
					life.Update = Find(type, "Update");
					life.LateUpdate = Find(type, "LateUpdate");
					life.OnDisable = Find(type, "OnDisable");
					life.OnDestroy = Find(type, "OnDestroy");
					life.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
					life.OnApplicationQuit = Find(type, "OnApplicationQuit");
					life.OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool));
					life.OnLevelWasLoaded = Find(type, "OnLevelWasLoaded", typeof(int)) ?? Find(type, "OnLevelWasLoaded");
					cache[type] = life;
				}
				return life;
			}

			static MethodInfo Find(Type type, string name, params Type[] args)
			{
				for (Type t = type; t is not null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
					if (m is not null)
						return m;
				}
				return null;
			}
		}

		// ---- messages (SendMessage, Invoke, StartCoroutine by name) ----

		static readonly Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> messageCache = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();

		static List<MethodInfo> MethodsNamed(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			List<MethodInfo> list;
			if (!messageCache.TryGetValue(key, out list))
			{
				list = new List<MethodInfo>();
				for (Type t = type; t is not null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				messageCache[key] = list;
			}
			return list;
		}

		static MethodInfo Pick(List<MethodInfo> methods, object value, bool noArgOnly)
		{
			MethodInfo zero = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (noArgOnly)
				return zero;
			MethodInfo one = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && (value is null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			if (value is not null)
				return one ?? zero;
			return zero ?? one;
		}

		// calls methodName on every MonoBehaviour of the object; true when one had it
		internal static bool Message(GameObject go, string methodName, object value)
		{
			if (go is null || !go.IsRunning)
				return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour))
					continue;
				MethodInfo m = Pick(MethodsNamed(c.GetType(), methodName), value, false);
				if (m is null)
					continue;
				received = true;
				Call(c, m, value);
			}
			return received;
		}

		internal static object CallByName(Object target, string methodName, object value, bool withArg)
		{
			MethodInfo m = Pick(MethodsNamed(target.GetType(), methodName), value, !withArg);
			if (m is null)
			{
				Debug.LogError("Trying to call method " + target.GetType().Name + "." + methodName + " couldn't be called.");
				return null;
			}
			return Call(target, m, value);
		}

		// ---- invokes ----

		sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string name;
			public float at;
			public bool cancelled;
		}

		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour target, string name, float delay)
		{
			invokes.Add(new InvokeEntry { target = target, name = name, at = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour target, string name)
		{
			foreach (InvokeEntry e in invokes)
				if (e.target == (object)target && (name is null || e.name == name))
					e.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled)
					continue;
				if (e.target.destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (Time.time < e.at - 1e-5f)
					continue;
				e.cancelled = true;
				CallByName(e.target, e.name, null, false);
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = destroyQueue.Where(e => e.Value <= Time.time + 1e-5f).ToList();
			destroyQueue.RemoveAll(e => e.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> e in due)
				if (!e.Key.destroyed)
					DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go is null && comp is null)
			{
				obj.destroyed = true;
				return;
			}
			List<Component> comps = new List<Component>();
			List<GameObject> gos = new List<GameObject>();
			if (go is not null)
			{
				foreach (Transform t in go.transform.Subtree())
				{
					gos.Add(t.gameObjectValue);
					comps.AddRange(t.gameObjectValue.components);
				}
			}
			else
				comps.Add(comp);
			foreach (Component c in comps)
				Disable(c);
			foreach (Component c in comps)
				if (c.awoken && !c.destroyed)
					Call(c, Life.Of(c).OnDestroy);
			foreach (Component c in comps)
			{
				c.destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is not null)
				{
					StopCoroutines(mb, x => true);
					CancelInvokes(mb, null);
				}
			}
			foreach (GameObject g in gos)
				g.destroyed = true;
			if (go is not null)
			{
				Transform parent = go.transform.parentValue;
				if (parent is not null)
					parent.children.Remove(go.transform);
			}
			else
				comp.gameObjectValue.components.Remove(comp);
		}

		// ---- frames ----

		public static void Frame()
		{
			// A frame here has no FixedUpdate, physics or rendering step, unlike Unity's player
			// loop, and time moves only when the host calls Frame, Frames or Wait.
			Time.Advance();
			Component[] snap = components.ToArray();
			StartPending(snap);
			foreach (Component c in snap)
				if (c.started && Life.Of(c).Update is not null && Runs(c))
					Call(c, Life.Of(c).Update);
			StepCoroutines();
			foreach (Component c in snap)
				if (c.started && Life.Of(c).LateUpdate is not null && Runs(c))
					Call(c, Life.Of(c).LateUpdate);
			RunInvokes();
			RunDestroys();
			RunSceneLoad();
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		static void StartPending(Component[] snap)
		{
			foreach (Component c in snap)
			{
				if (c.started || !c.awoken || !Runs(c))
					continue;
				c.started = true;
				Life life = Life.Of(c);
				if (life.Start is null)
					continue;
				System.Collections.IEnumerator routine = Call(c, life.Start) as System.Collections.IEnumerator;
				if (routine is not null && c is MonoBehaviour && !c.destroyed)
					StartCoroutine((MonoBehaviour)c, routine);
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		public static void Wait(float seconds)
		{
			float until = Time.time + seconds, unscaledUntil = Time.unscaledTime + seconds;
			while (Time.time < until - 0.0001f && (Time.timeScale > 0f || Time.unscaledTime < unscaledUntil - 0.0001f))
				Frame();
		}

		static IEnumerable<Component> LiveBehaviours()
		{
			foreach (Component c in components.ToArray())
				if (c.awoken && !c.destroyed && c.gameObjectValue.IsRunning)
					yield return c;
		}

		public static void Pause(bool paused)
		{
			foreach (Component c in LiveBehaviours())
			{
				if (paused)
					Call(c, Life.Of(c).OnApplicationFocus, false);
				Call(c, Life.Of(c).OnApplicationPause, paused);
				if (!paused)
					Call(c, Life.Of(c).OnApplicationFocus, true);
			}
		}

		/// <summary>
		/// Nothing stops after this, unlike quitting in Unity, which ends the player. Only the flag
		/// is set, OnApplicationQuit is called on awake live components and prefs are saved, so the
		/// host can still play frames.
		/// </summary>
		public static void Quit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			foreach (Component c in LiveBehaviours())
				Call(c, Life.Of(c).OnApplicationQuit);
			PlayerPrefs.Save();
		}
	}
}
