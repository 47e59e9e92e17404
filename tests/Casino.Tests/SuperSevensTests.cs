using System;
using CallaZa;
using UnityEngine;
using Xunit;
using static Host.Scenes;

namespace Casino.Tests
{
	/// <summary>
	/// SuperSevens (issue 8): the spin, the free spins, the bowling bonus, the lights and keyed
	/// animations, and the level-up blockers. Outcomes are forced by setting the live reels' strips.
	/// </summary>
	public class SuperSevensTests : GameTest
	{
		const string Base = "SuperSevens/Base", Free = "SuperSevens/FreeSpins", Bowl = "SuperSevens/Bowling";
		const string Hud = "PersistentObjects(Clone)/HudOverlay";
		const string SlotButton = "Lobby/LockedLobbyContainer/Page0/SlotButton(Clone)";

		public SuperSevensTests()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "8");
		}

		// the first play: SuperSevens straight from loading_scene under the welcome popup
		static void FirstPlay()
		{
			Player.FirstPlay();
			Player.FramesUntil(() => Player.Visible(Base + "/SpinButton"), "the SuperSevens base game");
		}

		// a returning player taps SuperSevens in the lobby: the first tap downloads, the second plays
		static void FromLobby()
		{
			Player.StartToLobby();
			Player.Click(SlotButton);
			Player.FramesUntil(() => !Player.Visible(SlotButton + "/disabledSprite") && !Player.Visible(SlotButton + "/progressBar"), "the SuperSevens download");
			Player.Click(SlotButton);
			Player.FramesUntil(() => Player.Visible(Base + "/SpinButton"), "SuperSevens from the lobby");
		}

		// each reel of the slot at path shows only its strip's symbols from now on
		static void Strips(string slot, params uint[][] strips)
		{
			SlotConfig.ReelStrip[] reels = Host.Game.Find(slot).GetComponent<SlotConfig>().Config.ReelStrips;
			for (int i = 0; i < reels.Length; i++)
			{
				reels[i].SymbolIds = strips[Math.Min(i, strips.Length - 1)];
			}
		}

		static uint[] S(params uint[] ids) { return ids; }

		static long Chips { get { return PersistentDataManager.GetChips(); } }

		static void Spin(string slot)
		{
			Player.Click(slot + "/SpinButton");
			Player.Wait(1.5f);
		}

		static string Texts(string path, params string[] children)
		{
			return string.Join(",", Array.ConvertAll(children, c => Player.Text(path + "/" + c)));
		}

		static void Launch(float aim)
		{
			Player.Send(Bowl + "/Ball", "Launch", aim.ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture));
			Player.Wait(4.5f);
		}

		// a spin of balls: the light stop, then the bowling with its scoreboards shown
		static void SpinToBowling()
		{
			Strips(Base, S(Ball));
			Spin(Base);
			Player.FramesUntil(() => Player.Visible(Bowl + "/MainScoreboard"), "the bowling bonus after the light stop");
		}

		[Fact]
		public void Spin_FirstPlay_BetLandsPaysAndAutospins()
		{
			FirstPlay();
			long start = Chips;
			Strips(Base, S(Cherry));
			Spin(Base);
			Assert.Equal("Cherry,Cherry,Cherry", Texts(Base, "Reel1/Row1", "Reel2/Row2", "Reel3/Row3"));
			Assert.Equal(start - 300 + 3 * 5 * 100, Chips);

			// autospin: spin after spin until tapped off; the home button then asks first
			Strips(Base, S(Seven), S(Bar), S(Cherry));
			Player.Click(Base + "/AutoSpinButton");
			Player.Wait(3f);
			Assert.True(Chips <= start + 1200 - 3 * 300, "autospin spun " + (start + 1200 - Chips) / 300 + " times");
			Player.Click(Hud + "/LobbyButton");
			Assert.True(Player.Visible(Hud + "/LobbyButton/ConfirmDialog"));
			Player.Click(Hud + "/LobbyButton/ConfirmDialog/StayButton");
			Player.Click(Base + "/AutoSpinButton");
			Player.Wait(1.5f);
			long stopped = Chips;
			Player.Wait(2f);
			Assert.Equal(stopped, Chips);
			Assert.Equal(0, (start + 1200 - stopped) % 300);

			// no spin while a persistent dialog shows
			Player.Click(Hud + "/SettingsButton");
			Player.Frames(2);
			Assert.Contains("not interactable", Player.Command("click " + Base + "/SpinButton"));
			Player.Click("PersistentObjects(Clone)/SettingsDialog/CloseButton");
			Player.Frames(2);
			Spin(Base);
			Assert.Equal(stopped - 300, Chips);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void FreeSpins_FromLobby_StarsStickySevensBlackoutPaid()
		{
			FromLobby();
			Strips(Base, S(Star, Cherry, Bar), S(Bar, Star, Cherry), S(Cherry, Bar, Star));
			Spin(Base);
			Player.FramesUntil(() => Player.Visible(Free + "/SpinButton"), "the free spins");
			Assert.False(Player.Visible(Base));
			Assert.Equal("10,1,0", Texts(Free, "Remaining", "SpinsWon/Tens", "SpinsWon/Ones"));
			long chips = Chips;

			Strips(Free, S(Cherry));
			for (int i = 0; i < 9; i++)
			{
				// a tap while the reels run costs no free spin
				Player.Click(Free + "/SpinButton");
				Spin(Free);
			}
			Assert.Equal("1", Player.Text(Free + "/Remaining"));
			// stars on three reels on the last spin add five before the countdown is checked
			Strips(Free, S(Star));
			Spin(Free);
			Assert.Equal("5", Player.Text(Free + "/Remaining"));
			Strips(Free, S(Seven));
			for (int i = 0; i < 5; i++)
			{
				Spin(Free);
			}
			// all nine sevens stuck: 9 x the total bet, and the blackout bonus of 10 x
			Assert.True(Player.Visible(Free + "/BlackoutFanfare"));
			Assert.Equal("5,700,9,2,700,3,000", Texts(Free + "/BlackoutFanfare", "Total", "Sevens", "Base", "Bonus"));
			Assert.Equal(chips, Chips);
			Player.Click(Free + "/BlackoutFanfare/ContinueButton");
			Player.Frames(2);
			Assert.Equal(chips + 5700, Chips);
			Assert.True(Player.Visible(Base + "/SpinButton"));
			Assert.False(Player.Visible(Free));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Bowling_OpenSpareStrike_OnEveryScoreboard_Paid()
		{
			FirstPlay();
			SpinToBowling();
			long chips = Chips;
			string main = Bowl + "/MainScoreboard/Scoreboard", viewer = Bowl + "/PinViewer/Scoreboard";
			// a little to the right leaves the two left pins standing (pins rest at z >= 10)
			Launch(0.03f);
			Assert.Equal("8,8", Player.Text(main + "/Bowl1") + "," + Player.Text(viewer + "/Bowl1"));
			Assert.False(Player.Visible(Bowl + "/Pins/Pin1"));
			Assert.True(Player.Visible(Bowl + "/Pins/Pin4") && Player.Visible(Bowl + "/Pins/Pin7"));
			Launch(0f);
			Assert.Equal("/,/", Player.Text(main + "/Bowl2") + "," + Player.Text(viewer + "/Bowl2"));
			Launch(0f);
			Assert.Equal("X,278", Texts(main, "Bowl3", "Score"));
			Assert.Equal("X,278", Texts(viewer, "Bowl3", "Score"));
			// 278 x the total bet 300 / 10
			Assert.Equal("8,340", Player.Text(Bowl + "/BaseFanfare/Total"));
			Player.Click(Bowl + "/BaseFanfare/ContinueButton");
			Player.Frames(2);
			Assert.Equal(chips + 8340, Chips);
			Assert.False(Player.Visible(Bowl));
			Assert.True(Player.Visible(Base + "/SpinButton"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Bowling_FrameEnds_AfterTwoOpenBowls_PerfectGameBonus()
		{
			FirstPlay();
			SpinToBowling();
			long chips = Chips;
			Launch(0.03f);
			Launch(0.2f);
			// 8 then 0: no third bowl; 264 x 300 / 10
			Assert.Equal("8,0,,264", Texts(Bowl + "/MainScoreboard/Scoreboard", "Bowl1", "Bowl2", "Bowl3", "Score"));
			Assert.Equal("7,920", Player.Text(Bowl + "/BaseFanfare/Total"));
			Player.Click(Bowl + "/BaseFanfare/ContinueButton");
			Player.Frames(2);

			SpinToBowling();
			Launch(0f);
			Launch(0f);
			Launch(0f);
			// 300 x 300 / 10 and 20 x the total bet
			Assert.Equal("15,000,9,000,6,000", Texts(Bowl + "/PerfectGameFanfare", "Total", "Base", "Bonus"));
			Player.Click(Bowl + "/PerfectGameFanfare/ContinueButton");
			Player.Frames(2);
			Assert.Equal(chips + 7920 - 300 + 15000, Chips);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Lights_RunOverAnchors_ThenFlash_AndKeyedCrowd()
		{
			FirstPlay();
			Strips(Base, S(Ball));
			Player.Click(Base + "/SpinButton");
			Player.FramesUntil(() => Player.Visible("SuperSevens/LightStop"), "the light stop");
			Transform light = Host.Game.Find("SuperSevens/LightStop/Light").transform;
			Player.Wait(0.15f);
			Vector3 first = light.position;
			Player.Wait(0.1f);
			Assert.Equal(Host.Game.Find("SuperSevens/LightStop/Anchor1").transform.position, light.position);
			Assert.NotEqual(first, light.position);
			Assert.Equal(Color.yellow, light.GetComponent<SpriteRenderer>().color);
			Player.FramesUntil(() => Player.Visible(Bowl), "the bowling after the light stops");
			Player.Frames(2);
			Assert.Equal("Bowling Bonus!", Player.Text("SuperSevens/Marquee"));

			Player.FramesUntil(() => Player.Visible(Bowl + "/MainScoreboard"), "the bowling's intro");
			Player.Send(Bowl + "/Ball", "Launch", "0.0");
			Player.Wait(2.1f);
			Assert.Equal("STRIKE!", Player.Text(Bowl + "/Fanfare"));
			Assert.Equal("The crowd cheers", Player.Text(Bowl + "/Crowd"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		// counts the level-up sequences begun (LevelUpSequenceManager turns the slot's input off)
		static Func<int> CountLevelUps()
		{
			int begun = 0;
			MessageSystem.LevelUpCommandBus.RegisterCommandListener(typeof(MessageSystem.BeginLevelUpSequence), m => { begun++; m.Callback(null); }, 5000);
			return () => begun;
		}

		[Fact]
		public void LevelUp_HeldWhileReelsSpin()
		{
			FirstPlay();
			Func<int> begun = CountLevelUps();
			Strips(Base, S(Seven), S(Bar), S(Cherry));
			Player.Click(Base + "/SpinButton");
			PersistentDataManager.AddEXP(ExpManager.ExpForNextLevel);
			Player.Wait(0.8f);
			Assert.Equal(0, begun());
			// the reels stop at 0.9 s, the level-up waits half a second more
			Player.Wait(0.5f);
			Assert.Equal(0, begun());
			Player.Wait(0.2f);
			Assert.Equal(1, begun());
			Player.Frames(2);
			Assert.Contains("not interactable", Player.Command("click " + Base + "/SpinButton"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void LevelUp_HeldThroughTheFreeSpins()
		{
			FirstPlay();
			Func<int> begun = CountLevelUps();
			Strips(Base, S(Star, Cherry, Bar), S(Bar, Star, Cherry), S(Cherry, Bar, Star));
			// the bonus's start gives the XP that makes the level, its end more
			PersistentDataManager.SetEXP(ExpManager.ExpForNextLevel - 3);
			Player.Click(Base + "/SpinButton");
			Player.FramesUntil(() => Player.Visible(Free + "/SpinButton"), "the free spins");
			Strips(Free, S(Cherry));
			for (int i = 0; i < 10; i++)
			{
				Spin(Free);
			}
			Player.Wait(1f);
			Assert.Equal(0, begun());
			// back in the base game the level-up comes after the next spin (SlotsLevelUpBlocker's
			// delay stopped when the base game went off for the free spins)
			Player.Click(Free + "/BaseFanfare/ContinueButton");
			Player.Frames(2);
			Assert.Equal(5, PersistentDataManager.GetEXP());
			Strips(Base, S(Seven), S(Bar), S(Cherry));
			Spin(Base);
			Player.Wait(0.2f);
			Assert.Equal(1, begun());
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
