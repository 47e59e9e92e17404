// Stand-in for TextMesh Pro's FastAction: a list of callbacks called in the order added.
using System;
using System.Collections.Generic;

namespace TMPro
{
	public class FastAction
	{
		private readonly List<Action> delegates = new List<Action>();

		public void Add(Action rhs)
		{
			if (rhs != null && !delegates.Contains(rhs))
			{
				delegates.Add(rhs);
			}
		}

		public void Call()
		{
			foreach (Action action in delegates.ToArray())
			{
				action();
			}
		}
	}
}
