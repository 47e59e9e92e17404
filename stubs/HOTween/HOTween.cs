// Stand-in for HOTween's HOTween class: starts tweens and runs them on the frame clock from a
// hidden MonoBehaviour, created (kept across scenes) with the first tween; cleared on
// Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween
	{
		private static readonly List<Tweener> tweens = new List<Tweener>();
		private static HOTweenRunner runner;

		static HOTween()
		{
			Engine.Resetting += delegate
			{
				tweens.Clear();
				runner = null;
			};
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (runner == null)
			{
				GameObject host = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(host);
				runner = host.AddComponent<HOTweenRunner>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		/// <summary>Steps the LateUpdate tweens in LateUpdate, the rest in Update.</summary>
		internal static void Advance(bool lateUpdate)
		{
			foreach (Tweener tweener in tweens.ToArray())
			{
				if (tweener.RunsInLateUpdate != lateUpdate)
				{
					continue;
				}
				bool done;
				try
				{
					done = tweener.Advance();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					done = true;
				}
				if (done)
				{
					tweens.Remove(tweener);
				}
			}
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		private void Update()
		{
			HOTween.Advance(false);
		}

		private void LateUpdate()
		{
			HOTween.Advance(true);
		}
	}

	public enum EaseType
	{
		Linear,
		EaseInOutBack
	}

	/// <summary>TimeScaleIndependentUpdate steps in Update by the unscaled frame time.</summary>
	public enum UpdateType
	{
		Update,
		LateUpdate,
		TimeScaleIndependentUpdate
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum CallbackType
	{
		OnComplete
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
