/*
 * Tests GameEventBus delivery timing, and tests LevelUpCommandBus, which passes each command to
 * one listener at a time in priority order and moves on only when that listener calls the
 * command's callback. Engine.Frame advances the game loop, which delivers async events and queued
 * commands. Step, Other and ListensFromAwake are the test's own command and listener types.
 */
using System;
using System.Collections.Generic;
using MessageSystem;
using UnityEngine;
using Xunit;

namespace Casino.Tests
{
	public class MessageBusTests : GameTest
	{
		/// <summary>
		/// A command with a name for the seen list; its optional callback records the command's
		/// completion.
		/// </summary>
		private class Step : BaseCommand
		{
			public readonly string Name;
			public Step(string name, MessageCallback cb = null) : base(cb) { Name = name; }
		}

		private class Other : BaseCommand
		{
			public Other() : base(null) { }
		}

		/// <summary>
		/// Registers for TestEvent in Awake and counts the events it hears.
		/// </summary>
		private class ListensFromAwake : MonoBehaviour
		{
			public int Heard;
			private void Awake() { GameEventBus.RegisterEventListener(typeof(TestEvent), m => Heard++, 1); }
		}

		[Fact]
		public void ABusInTheSceneStaysWhenAListenerAwakesBeforeIt()
		{
			GameObject scene = new GameObject("Scene");
			// The object stays inactive while both components are added, so neither Awake runs
			// before SetActive(true); the listener is added first.
			scene.SetActive(false);
			ListensFromAwake listener = scene.AddComponent<ListensFromAwake>();
			scene.AddComponent<GameEventBus>();
			scene.SetActive(true);
			Engine.Frame();

			Assert.NotNull(scene.GetComponent<GameEventBus>());
			GameEventBus.DispatchBlockingEvent(new TestEvent(true));
			Assert.Equal(1, listener.Heard);
		}

		[Fact]
		public void GameEventBusDeliversBlockingAtOnceAndAsyncOnTheNextFrame()
		{
			List<bool> received = new List<bool>();
			MessageListener listener = m => received.Add(((TestEvent)m).Blocking);
			GameEventBus.RegisterEventListener(typeof(TestEvent), listener, 1);

			GameEventBus.DispatchBlockingEvent(new TestEvent(true));
			Assert.Equal(new[] { true }, received);

			GameEventBus.DispatchAsyncEvent(new TestEvent(false));
			Assert.Single(received);
			Engine.Frame();
			Assert.Equal(new[] { true, false }, received);

			GameEventBus.RemoveEventListener(typeof(TestEvent), listener);
			GameEventBus.DispatchBlockingEvent(new TestEvent(true));
			Assert.Equal(2, received.Count);
		}

		[Fact]
		public void LevelUpCommandBusHandsEachCommandToOneListenerAtATimeByPriority()
		{
			List<string> seen = new List<string>();
			List<BaseMessage> pending = new List<BaseMessage>();
			List<string> done = new List<string>();
			// Two Step listeners at priorities 2 and 1, so the higher one gets each command first.
			LevelUpCommandBus.RegisterCommandListener(typeof(Step), m => { seen.Add("high:" + ((Step)m).Name); pending.Add(m); }, 2);
			LevelUpCommandBus.RegisterCommandListener(typeof(Step), m => { seen.Add("low:" + ((Step)m).Name); pending.Add(m); }, 1);

			LevelUpCommandBus.DispatchAsyncCommand(new Step("first", e => done.Add("first")), 0);
			LevelUpCommandBus.DispatchAsyncCommand(new Step("second", e => done.Add("second")), 0);
			Engine.Frames(3);
			// Only the high listener has the first command, and nothing goes on until it calls
			// back.
			Assert.Equal(new[] { "high:first" }, seen);

			// The high listener's callback passes the first command on to the low listener.
			pending[0].Callback(null);
			Engine.Frames(3);
			Assert.Equal(new[] { "high:first", "low:first" }, seen);
			Assert.Equal(new[] { "first" }, done);

			// A higher-priority command queued while another is in play waits for it, and the
			// completion is credited to the command that was in play.
			LevelUpCommandBus.DispatchAsyncCommand(new Step("urgent", e => done.Add("urgent")), 5);
			// Completing the low listener's turn runs the first Step's callback a second time,
			// before the urgent command is handed out.
			pending[1].Callback(null);
			Assert.Equal(new[] { "first", "first" }, done);
			Engine.Frame();
			// Priority 5 puts urgent ahead of second.
			Assert.Equal("high:urgent", seen[2]);
			pending[2].Callback(null);
			Engine.Frame();
			pending[3].Callback(null);
			Engine.Frame();
			Assert.Equal(new[] { "high:first", "low:first", "high:urgent", "low:urgent", "high:second" }, seen);
		}

		[Fact]
		public void LevelUpCommandBusGoesOnAfterTheLastListenerOfATypeIsRemoved()
		{
			MessageListener gone = m => { };
			LevelUpCommandBus.RegisterCommandListener(typeof(Step), gone, 1);
			// Step is left with no listener.
			LevelUpCommandBus.RemoveCommandListener(typeof(Step), gone);
			int others = 0;
			LevelUpCommandBus.RegisterCommandListener(typeof(Other), m => { others++; m.Callback(null); }, 1);

			LevelUpCommandBus.DispatchAsyncCommand(new Step("nobody"), 0);
			LevelUpCommandBus.DispatchAsyncCommand(new Other(), 0);
			Engine.Frames(3);
			// The Step that nobody hears does not hold up the Other queued after it.
			Assert.Equal(1, others);
		}
	}
}
