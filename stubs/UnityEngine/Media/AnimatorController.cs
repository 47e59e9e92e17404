// Stand-in for an animator controller asset: plain data that the host builds (layers, states with
// their lengths and StateMachineBehaviours, transitions on triggers, bools, ints or exit time).
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	/// <summary>Host-facing: the states and transitions an Animator moves through.</summary>
	public class AnimatorController : RuntimeAnimatorController
	{
		/// <summary>Declared parameters; names used by transition conditions are added by themselves.</summary>
		public List<AnimatorControllerParameter> declaredParameters = new List<AnimatorControllerParameter>();
		public List<AnimatorControllerLayer> layers = new List<AnimatorControllerLayer>();

		public AnimatorControllerLayer Layer(int index)
		{
			while (layers.Count <= index)
				layers.Add(new AnimatorControllerLayer { name = layers.Count == 0 ? "Base Layer" : "Layer " + layers.Count });
			return layers[index];
		}

		public AnimatorControllerParameter AddParameter(string name, AnimatorControllerParameterType type)
		{
			AnimatorControllerParameter p = new AnimatorControllerParameter { name = name, type = type };
			declaredParameters.Add(p);
			return p;
		}

		public AnimatorState AddState(string name, float length, params StateMachineBehaviour[] behaviours)
		{
			return AddState(0, name, length, behaviours);
		}

		public AnimatorState AddState(int layer, string name, float length, params StateMachineBehaviour[] behaviours)
		{
			AnimatorControllerLayer l = Layer(layer);
			AnimatorState s = new AnimatorState { name = name, length = length };
			s.behaviours.AddRange(behaviours);
			l.states.Add(s);
			if (l.defaultState == null)
				l.defaultState = name;
			return s;
		}

		/// <summary>from is a state name or "Any"; every condition must hold.</summary>
		public AnimatorTransition AddTransition(string from, string to, params AnimatorCondition[] conditions)
		{
			return AddTransition(0, from, to, conditions);
		}

		public AnimatorTransition AddTransition(int layer, string from, string to, params AnimatorCondition[] conditions)
		{
			AnimatorTransition t = new AnimatorTransition { from = from, to = to };
			t.conditions.AddRange(conditions);
			Layer(layer).transitions.Add(t);
			return t;
		}

		/// <summary>A transition taken once the state's normalized time reaches exitTime (1 = its length).</summary>
		public AnimatorTransition AddExitTransition(string from, string to, float exitTime = 1f, params AnimatorCondition[] conditions)
		{
			AnimatorTransition t = AddTransition(0, from, to, conditions);
			t.exitTime = exitTime;
			return t;
		}

		internal AnimatorControllerParameter[] AllParameters()
		{
			List<AnimatorControllerParameter> all = new List<AnimatorControllerParameter>(declaredParameters);
			foreach (AnimatorControllerLayer l in layers)
				foreach (AnimatorTransition t in l.transitions)
					foreach (AnimatorCondition c in t.conditions)
					{
						if (all.Exists(p => p.name == c.parameter))
							continue;
						AnimatorControllerParameterType type = c.mode == AnimatorConditionMode.Trigger ? AnimatorControllerParameterType.Trigger
							: c.mode == AnimatorConditionMode.If || c.mode == AnimatorConditionMode.IfNot ? AnimatorControllerParameterType.Bool
							: AnimatorControllerParameterType.Int;
						all.Add(new AnimatorControllerParameter { name = c.parameter, type = type });
					}
			return all.ToArray();
		}
	}

	public class AnimatorControllerLayer
	{
		public string name;
		/// <summary>The state entered first; defaults to the first state added.</summary>
		public string defaultState;
		public List<AnimatorState> states = new List<AnimatorState>();
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();

		internal AnimatorState Find(string stateName)
		{
			return states.Find(s => s.name == stateName);
		}
	}

	public class AnimatorState
	{
		public string name;
		/// <summary>Seconds; normalizedTime is the time in the state divided by this.</summary>
		public float length = 1f;
		/// <summary>Templates: each Animator works on its own copies, as Unity does.</summary>
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
	}

	public class AnimatorTransition
	{
		/// <summary>A state name, or "Any" for any state.</summary>
		public string from;
		public string to;
		public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
		/// <summary>Null: no exit time. Otherwise the normalized time the state must reach.</summary>
		public float? exitTime;
		/// <summary>For "Any" transitions: may re-enter the state it is already in.</summary>
		public bool canTransitionToSelf = true;
	}

	public enum AnimatorConditionMode
	{
		Trigger,
		If,
		IfNot,
		Equals
	}

	public class AnimatorCondition
	{
		public AnimatorConditionMode mode;
		public string parameter;
		public float threshold;

		public static AnimatorCondition Trigger(string name)
		{
			return new AnimatorCondition { mode = AnimatorConditionMode.Trigger, parameter = name };
		}

		public static AnimatorCondition Bool(string name, bool value)
		{
			return new AnimatorCondition { mode = value ? AnimatorConditionMode.If : AnimatorConditionMode.IfNot, parameter = name };
		}

		public static AnimatorCondition Int(string name, int value)
		{
			return new AnimatorCondition { mode = AnimatorConditionMode.Equals, parameter = name, threshold = value };
		}
	}
}
