// Part of the PRSVault stand-in: a hidden object that delivers the server's answers on a later
// frame, on the main thread (the game also asks from timer threads).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace PRSVault
{
	internal class VaultPump : MonoBehaviour
	{
		static readonly object s_lock = new object();
		static readonly List<KeyValuePair<int, Action>> s_queue = new List<KeyValuePair<int, Action>>();
		static VaultPump s_pump;
		static int s_lateUpdates;
		// the thread that plays frames, once known (the game also asks from timer threads)
		static Thread s_engineThread;

		static VaultPump()
		{
			Engine.Resetting += () =>
			{
				lock (s_lock)
				{
					s_pump = null;
					s_queue.Clear();
					s_engineThread = Thread.CurrentThread;
				}
			};
		}

		internal static void Later(Action action)
		{
			lock (s_lock)
			{
				s_queue.Add(new KeyValuePair<int, Action>(s_lateUpdates, action));
			}
			// the object is made on the engine's thread only; a timer thread's answer waits for it
			if (s_pump == null && (s_engineThread == null || s_engineThread == Thread.CurrentThread))
			{
				s_engineThread = Thread.CurrentThread;
				GameObject go = new GameObject("PRSVault") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(go);
				s_pump = go.AddComponent<VaultPump>();
			}
		}

		// one at a time, so that an exception in one answer leaves the rest queued
		void Update()
		{
			s_engineThread = Thread.CurrentThread;
			while (true)
			{
				Action action;
				lock (s_lock)
				{
					int i = s_queue.FindIndex(e => e.Key < s_lateUpdates);
					if (i < 0)
					{
						return;
					}
					action = s_queue[i].Value;
					s_queue.RemoveAt(i);
				}
				action();
			}
		}

		void LateUpdate()
		{
			lock (s_lock)
			{
				s_lateUpdates++;
			}
		}
	}
}
