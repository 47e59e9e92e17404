// Stand-in for Unity's coroutine scheduler and yield instructions: a coroutine steps once a frame
// and waits on null, WaitForSeconds, WaitUntil, nested ones, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	// A loading operation; the stand-ins that load things set done/progressValue (same assembly).
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return progressValue; }
		}

		public bool allowSceneActivation { get; set; } = true;

		internal void Finish()
		{
			progressValue = 1f;
			done = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal object waitOn;
		internal int waitFrame;
		internal float resumeAt;

		internal Coroutine()
		{
		}
	}

	public static partial class Engine
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine is null)
				return null;
			if (owner.destroyed || owner.gameObjectValue is null || !owner.gameObjectValue.IsRunning)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && !c.finished && which(c))
					c.finished = true;
		}

		// runs the coroutine until its next yield and records what it waits on
		static void Step(Coroutine c)
		{
			while (!c.finished)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					c.finished = true;
					return;
				}
				if (c.finished)
					return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
						c.finished = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitOn = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds)
					c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			object y = c.waitOn;
			if (c.waitFrame >= Time.frameCount)
				return false;
			if (y is WaitForSeconds)
				return Time.time >= c.resumeAt - 1e-5f;
			if (y is CustomYieldInstruction)
				return !((CustomYieldInstruction)y).keepWaiting;
			if (y is Coroutine)
				return ((Coroutine)y).finished;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			return true;
		}

		static bool OwnerRuns(Coroutine c)
		{
			MonoBehaviour o = c.owner;
			return !o.destroyed && o.gameObjectValue is not null && !o.gameObjectValue.destroyed && o.gameObjectValue.activeInHierarchy;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.finished)
					continue;
				// Deactivation is noticed only here, at the next step, so an object turned off and
				// on again in between keeps its coroutines. Unity ends them as soon as the object
				// is deactivated.
				if (!OwnerRuns(c))
				{
					c.finished = true;
					continue;
				}
				if (Ready(c))
					Step(c);
			}
			coroutines.RemoveAll(c => c.finished);
		}
	}
}
