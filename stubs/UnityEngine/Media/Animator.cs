// Stand-in for UnityEngine.Animator: keeps its parameters; with an AnimatorController from the host it
// moves between states each frame and calls the states' StateMachineBehaviours. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;

		// Runtime state. [Serializable] with no serialized fields, so a copy made by Instantiate
		// starts afresh instead of sharing this one.
		[Serializable]
		sealed class Run
		{
			internal Dictionary<int, object> values = new Dictionary<int, object>();
			internal LayerRun[] layers;
			internal Dictionary<AnimatorState, List<StateMachineBehaviour>> copies = new Dictionary<AnimatorState, List<StateMachineBehaviour>>();
			internal Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		}

		sealed class LayerRun
		{
			public AnimatorState state;
			public float time;
		}

		Run m_Run;

		Run State
		{
			get { return m_Run ?? (m_Run = new Run()); }
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				State.layers = null;
				State.copies.Clear();
			}
		}

		AnimatorController Controller
		{
			get { return m_Controller as AnimatorController; }
		}

		public bool isInitialized
		{
			get { return m_Controller != null && gameObject.activeInHierarchy; }
		}

		public AnimatorControllerParameter[] parameters
		{
			get { return Controller != null ? Controller.AllParameters() : new AnimatorControllerParameter[0]; }
		}

		public static int StringToHash(string name)
		{
			// FNV-1a: any stable hash of the name will do.
			uint h = 2166136261;
			foreach (char c in name)
			{
				h ^= c;
				h *= 16777619;
			}
			return (int)h;
		}

		// ---- parameters ----

		Dictionary<int, object> Values
		{
			get { return State.values; }
		}

		AnimatorControllerParameter Declared(int hash)
		{
			if (Controller == null)
				return null;
			foreach (AnimatorControllerParameter p in Controller.AllParameters())
				if (StringToHash(p.name) == hash)
					return p;
			return null;
		}

		void Set(int hash, object value, string name)
		{
			if (Controller != null && Declared(hash) == null)
			{
				Debug.LogWarning("Parameter '" + (name ?? hash.ToString()) + "' does not exist.");
				return;
			}
			Values[hash] = value;
		}

		T Get<T>(int hash)
		{
			object v;
			if (Values.TryGetValue(hash, out v) && v is T)
				return (T)v;
			AnimatorControllerParameter p = Declared(hash);
			if (p != null)
			{
				object d = p.type == AnimatorControllerParameterType.Int ? (object)p.defaultInt
					: p.type == AnimatorControllerParameterType.Float ? (object)p.defaultFloat : (object)p.defaultBool;
				if (d is T)
					return (T)d;
			}
			return default(T);
		}

		public void SetTrigger(string name) { Set(StringToHash(name), true, name); }
		public void SetTrigger(int id) { Set(id, true, null); }
		public void ResetTrigger(string name) { Set(StringToHash(name), false, name); }
		public void SetBool(string name, bool value) { Set(StringToHash(name), value, name); }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public void SetInteger(string name, int value) { Set(StringToHash(name), value, name); }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

		public void SetLayerWeight(int layerIndex, float weight)
		{
			State.layerWeights[layerIndex] = weight;
		}

		// ---- states ----

		public bool HasState(int layerIndex, int stateID)
		{
			AnimatorController c = Controller;
			if (c == null || layerIndex >= c.layers.Count)
				return false;
			return c.layers[layerIndex].states.Exists(s => StringToHash(s.name) == stateID);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorController c = Controller;
			if (c == null || layerIndex >= c.layers.Count)
				return default(AnimatorStateInfo);
			LayerRun run = Runs()[layerIndex];
			if (run.state == null)
				return Info(c.layers[layerIndex].Find(c.layers[layerIndex].defaultState), 0f);
			return Info(run.state, run.time);
		}

		/// <summary>Transitions here are instant, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return default(AnimatorStateInfo);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layerIndex);
			return info.length > 0f ? new AnimatorClipInfo[] { new AnimatorClipInfo() } : new AnimatorClipInfo[0];
		}

		static AnimatorStateInfo Info(AnimatorState s, float time)
		{
			if (s == null)
				return default(AnimatorStateInfo);
			return new AnimatorStateInfo(StringToHash(s.name), s.length, s.length > 0f ? time / s.length : 1f);
		}

		LayerRun[] Runs()
		{
			int count = Controller != null ? Controller.layers.Count : 0;
			LayerRun[] runs = State.layers;
			if (runs == null || runs.Length != count)
			{
				runs = State.layers = new LayerRun[count];
				for (int i = 0; i < count; i++)
					runs[i] = new LayerRun();
			}
			return runs;
		}

		void OnDisable()
		{
			// Deactivating the object rewinds the state machines; the next frame starts at the defaults.
			if (!gameObject.activeInHierarchy)
				State.layers = null;
		}

		void Update()
		{
			AnimatorController c = Controller;
			if (c == null || !enabled || !gameObject.activeInHierarchy)
				return;
			LayerRun[] layerRuns = Runs();
			for (int i = 0; i < layerRuns.Length; i++)
			{
				if (this == null || !enabled || !gameObject.activeInHierarchy || State.layers != layerRuns)
					return;
				Step(c.layers[i], layerRuns[i], i);
			}
		}

		/// <summary>
		/// OnStateExit of the old state and OnStateEnter of the new one run in the same step,
		/// whereas Unity blends over the transition's duration and calls exit only at its end.
		/// </summary>
		void Step(AnimatorControllerLayer layer, LayerRun run, int layerIndex)
		{
			if (run.state == null)
			{
				AnimatorState first = layer.Find(layer.defaultState);
				if (first != null)
					Enter(run, first, layerIndex);
				return;
			}
			run.time += Time.deltaTime;
			AnimatorTransition taken = null;
			foreach (AnimatorTransition t in layer.transitions)
				if (t.from == "Any" && (t.canTransitionToSelf || t.to != run.state.name) && Holds(t, run))
				{
					taken = t;
					break;
				}
			if (taken == null)
				foreach (AnimatorTransition t in layer.transitions)
					if (t.from == run.state.name && Holds(t, run))
					{
						taken = t;
						break;
					}
			AnimatorState target = taken != null ? layer.Find(taken.to) : null;
			if (target == null)
			{
				AnimatorStateInfo info = Info(run.state, run.time);
				foreach (StateMachineBehaviour b in Behaviours(run.state))
					b.OnStateUpdate(this, info, layerIndex);
				return;
			}
			foreach (AnimatorCondition cond in taken.conditions)
				if (cond.mode == AnimatorConditionMode.Trigger)
					Values[StringToHash(cond.parameter)] = false;
			AnimatorState left = run.state;
			AnimatorStateInfo leftInfo = Info(left, run.time);
			run.state = target;
			run.time = 0f;
			foreach (StateMachineBehaviour b in Behaviours(left))
				b.OnStateExit(this, leftInfo, layerIndex);
			if (this == null || run.state != target)
				return;
			AnimatorStateInfo enterInfo = Info(target, 0f);
			foreach (StateMachineBehaviour b in Behaviours(target))
				b.OnStateEnter(this, enterInfo, layerIndex);
		}

		void Enter(LayerRun run, AnimatorState state, int layerIndex)
		{
			run.state = state;
			run.time = 0f;
			AnimatorStateInfo info = Info(state, 0f);
			foreach (StateMachineBehaviour b in Behaviours(state))
				b.OnStateEnter(this, info, layerIndex);
		}

		bool Holds(AnimatorTransition t, LayerRun run)
		{
			if (t.exitTime.HasValue && Info(run.state, run.time).normalizedTime < t.exitTime.Value)
				return false;
			foreach (AnimatorCondition c in t.conditions)
			{
				int h = StringToHash(c.parameter);
				switch (c.mode)
				{
					case AnimatorConditionMode.Trigger:
					case AnimatorConditionMode.If:
						if (!Get<bool>(h))
							return false;
						break;
					case AnimatorConditionMode.IfNot:
						if (Get<bool>(h))
							return false;
						break;
					case AnimatorConditionMode.Equals:
						if (Get<int>(h) != (int)c.threshold)
							return false;
						break;
				}
			}
			return true;
		}

		List<StateMachineBehaviour> Behaviours(AnimatorState state)
		{
			Dictionary<AnimatorState, List<StateMachineBehaviour>> copies = State.copies;
			List<StateMachineBehaviour> list;
			if (!copies.TryGetValue(state, out list))
			{
				list = new List<StateMachineBehaviour>();
				foreach (StateMachineBehaviour template in state.behaviours)
					list.Add(Copy(template));
				copies[state] = list;
			}
			// A behaviour may change the list's source while it runs; iterate over a snapshot.
			return new List<StateMachineBehaviour>(list);
		}

		static StateMachineBehaviour Copy(StateMachineBehaviour template)
		{
			Type type = template.GetType();
			// Fields are copied one to one, so a list or other reference held by the template is
			// shared with every copy. Unity instead gives each Animator its own deserialized
			// instances.
			StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(type);
			for (Type t = type; t != typeof(StateMachineBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, f.GetValue(template));
			copy.name = template.name;
			return copy;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int m_Name;
		readonly float m_Length;
		readonly float m_NormalizedTime;

		internal AnimatorStateInfo(int shortNameHash, float length, float normalizedTime)
		{
			m_Name = shortNameHash;
			m_Length = length;
			m_NormalizedTime = normalizedTime;
		}

		public int shortNameHash { get { return m_Name; } }
		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	/// <summary>
	/// Empty, unlike Unity's, which carries the clip and its weight.
	/// </summary>
	public struct AnimatorClipInfo
	{
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
		public float defaultFloat;
		public int defaultInt;
		public bool defaultBool;
	}
}
