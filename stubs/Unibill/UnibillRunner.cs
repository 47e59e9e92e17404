// Part of the Unibill stand-in: a hidden object that runs the store's answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
	internal class UnibillRunner : MonoBehaviour
	{
		static UnibillRunner s_runner;
		static readonly List<KeyValuePair<int, Action>> s_queue = new List<KeyValuePair<int, Action>>();
		static int s_lateUpdates;

		static UnibillRunner()
		{
			Engine.Resetting += () =>
			{
				s_runner = null;
				s_queue.Clear();
			};
		}

		internal static void Later(Action action)
		{
			if (s_runner == null)
			{
				GameObject go = new GameObject("Unibill") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(go);
				s_runner = go.AddComponent<UnibillRunner>();
			}
			s_queue.Add(new KeyValuePair<int, Action>(s_lateUpdates, action));
		}

		// one at a time, so that an exception in one answer leaves the rest queued
		void Update()
		{
			int i;
			while ((i = s_queue.FindIndex(e => e.Key < s_lateUpdates)) >= 0)
			{
				Action action = s_queue[i].Value;
				s_queue.RemoveAt(i);
				action();
			}
		}

		void LateUpdate()
		{
			s_lateUpdates++;
		}
	}
}
