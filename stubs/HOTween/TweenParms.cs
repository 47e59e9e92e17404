// Stand-in for HOTween's TweenParms: the fluent list of properties, ease, delay, loops, update
// type and callbacks of a tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<TweenedMember> props = new List<TweenedMember>();
		internal EaseType easeType = EaseType.Linear;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onComplete;

		/// <summary>Tweens end as they complete whatever is asked: nothing restarts a finished tween here.</summary>
		public TweenParms AutoKill(bool active)
		{
			return this;
		}

		public TweenParms Prop(string propertyName, object endValue, bool isRelative = false)
		{
			props.Add(new TweenedMember(propertyName, endValue, isRelative));
			return this;
		}

		/// <summary>Drops the properties added so far and adds this one.</summary>
		public TweenParms NewProp(string propertyName, object endValue, bool isRelative = false)
		{
			props.Clear();
			return Prop(propertyName, endValue, isRelative);
		}

		public TweenParms Ease(EaseType easeType)
		{
			this.easeType = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public TweenParms Loops(int loops, LoopType loopType = LoopType.Restart)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms UpdateType(UpdateType updateType)
		{
			this.updateType = updateType;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback function)
		{
			onStart = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}
	}
}
