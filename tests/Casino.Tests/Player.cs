using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Casino.Tests
{
	/// <summary>
	/// What the player does, through the host's commands: start the program, play the first-play
	/// path, reach the lobby, tap and send, quit and start again. Shared by every issue's tests.
	/// </summary>
	public static class Player
	{
		/// <summary>The most frames any step waits for what it expects.</summary>
		public const int MaxFrames = 3000;

		public const string LetsPlay = "FTUEIntro(Clone)/WelcomePopup/LetsPlayButton";

		/// <summary>
		/// A returning player (first play done: FTUE complete, the starting chips granted, no daily
		/// spin due) started to an open lobby: lobby_scene active, the grid made, Lobby in DONE.
		/// </summary>
		public static void StartToLobby()
		{
			FirstPlay();
			NewStart();
			FramesUntil(() => InLobby, "the lobby's grid open (Lobby.state DONE)");
		}

		public const string TapToSpin = "BigSpin(Clone)/Wheel/TapToSpin";
		public const string Collect = "BigSpin(Clone)/Wheel/Award/Collect";

		/// <summary>
		/// A new player's first play: StartToWelcome, then taps Let's Play and waits for the intro
		/// to finish (FTUE complete, intro gone).
		/// </summary>
		public static void FirstPlay()
		{
			StartToWelcome();
			Click(LetsPlay);
			FramesUntil(() => PersistentDataManager.FTUEComplete() && Host.Game.Find("FTUEIntro(Clone)") == null, "the intro to end with FTUE complete");
		}

		/// <summary>
		/// A new player's first start up to the welcome popup over SuperSevens, ready to tap: boots,
		/// spins the first-play wheel and collects (tapping each once it shows).
		/// </summary>
		public static void StartToWelcome()
		{
			Host.Game.Boot();
			bool spun = false, collected = false;
			FramesUntil(() =>
			{
				if (!spun && Visible(TapToSpin))
				{
					spun = true;
					Click(TapToSpin);
				}
				else if (!collected && Visible(Collect))
				{
					collected = true;
					Click(Collect);
				}
				return Visible(LetsPlay);
			}, "the welcome popup's Let's Play over SuperSevens");
			// the popup opens as the scene loads; a frame shows it (and the intro's Update holds the
			// slot's input) before a player can tap it
			Engine.Frame();
		}

		/// <summary>
		/// Quits the program (what quit saves) and starts it again on the same data folder: a
		/// fresh world and the game's statics as at start-up. Frames are then up to the caller.
		/// </summary>
		public static void NewStart()
		{
			Command("quit");
			Engine.Reset();
			GameTest.ResetStatics(typeof(SceneList).Assembly);
			Host.Game.Boot();
		}

		/// <summary>
		/// Makes the daily spin due on the next start: the last one, saved as the game saves it, a
		/// day and an hour ago.
		/// </summary>
		public static void DailySpinDue()
		{
			string dayAgo = DateTime.UtcNow.AddHours(-25).ToString("s");
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, dayAgo);
			DailySpinWatcher.UpdateCachedTime(dayAgo);
		}

		/// <summary>The lobby is open and settled.</summary>
		public static bool InLobby
		{
			get { return SceneManager.GetActiveScene().name == Lobby.SCENE_NAME && Lobby.state == Lobby.LobbyState.DONE; }
		}

		/// <summary>Plays frames until done holds; fails naming what was awaited, with the tree.</summary>
		public static void FramesUntil(Func<bool> done, string what, int max = MaxFrames)
		{
			for (int i = 0; i < max; i++)
			{
				if (done())
				{
					return;
				}
				Engine.Frame();
			}
			Assert.Fail("After " + max + " frames still waiting for " + what + "; scene " + SceneManager.GetActiveScene().name + ", lobby state " + Lobby.state + ", exceptions " + Engine.ExceptionCount + "\n" + Tree());
		}

		/// <summary>A typed command, as at the host's console; returns what it prints.</summary>
		public static string Command(string line)
		{
			return Host.Game.Command(line);
		}

		/// <summary>Taps the object at path; fails if nothing there can be tapped.</summary>
		public static void Click(string path)
		{
			string said = Host.Game.Click(path);
			Assert.True(said == "", said);
		}

		/// <summary>Sends a message to the object at path (a wired button, an animation event).</summary>
		public static void Send(string path, string method, object arg = null)
		{
			string said = Host.Game.Send(path, arg == null ? method : method + " " + arg);
			Assert.True(said == "", said);
		}

		public static void Frames(int n)
		{
			Engine.Frames(n);
		}

		public static void Wait(float seconds)
		{
			Engine.Wait(seconds);
		}

		/// <summary>The live hierarchy (or the part under path) with its visible texts.</summary>
		public static string Tree(string path = null)
		{
			return Host.Game.Tree(path);
		}

		/// <summary>The object at path exists and is active in the hierarchy.</summary>
		public static bool Visible(string path)
		{
			GameObject go = Host.Game.Find(path);
			return go != null && go.activeInHierarchy;
		}

		/// <summary>The texts shown by the object at path (empty when it is missing).</summary>
		public static string Text(string path)
		{
			GameObject go = Host.Game.Find(path);
			return go == null ? null : string.Join(" ", Host.Game.Texts(go));
		}

		/// <summary>The path of t that the host's commands take ("Name[n]" for the n-th of a name).</summary>
		public static string PathOf(Transform t)
		{
			IEnumerable<Transform> level = t.parent == null ? Engine.RootObjects.Select(go => go.transform) : t.parent.Cast<Transform>();
			int index = level.TakeWhile(x => x != t).Count(x => x.name == t.name);
			string name = index == 0 ? t.name : t.name + "[" + index + "]";
			return t.parent == null ? name : PathOf(t.parent) + "/" + name;
		}

		/// <summary>What the game writes to the console while act runs.</summary>
		public static string Logged(Action act)
		{
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				act();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}
	}
}
