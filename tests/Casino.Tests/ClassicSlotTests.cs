/*
 * Drives the reel slot as a player would, from the lobby's slot button through spins, the pick
 * bonus, free spins, jackpot banners and the paytable, and checks chips, XP, shown text, sounds
 * and console lines. Force swaps Slot.Instance's reels for fixed strips just before a spin, so the
 * test chooses each outcome. The constructor sets the seed and captures Console output in log
 * until Dispose restores it, and the achievement checks read that log. WinPickBonus and
 * PickAndCollect chain the bonus steps and return the free spins won, and Playing reads the sound
 * player's current clips by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Casino.Tests
{
	using Host;

	/// <summary>
	/// The reel slot (host scene ClassicSlot), from the lobby's slot button. Reel strips force the
	/// outcome: a strip of up to three symbols shows all of them whatever the stop.
	/// </summary>
	public class ClassicSlotTests : GameTest
	{
		/// <summary>
		/// Scene object paths that the steps below click or read.
		/// </summary>
		const string Root = "ClassicSlot", Spin = "ClassicSlot/Slot/SpinButton", BetUp = "ClassicSlot/Slot/BetUpButton";
		const string Overlay = "ClassicSlot/FreeSpins/FreespinOverlay", Dialog = "ClassicSlot/Bonus/PickBonusDialog(Clone)";
		const string Balance = "PersistentObjects(Clone)/HudOverlay/Balance";
		// symbols: 0 Cherry, 1 Bar, 2 Bell, 3 Seven, 4 Diamond, 5 Star
		static readonly int[][] Cherries = { new[] { 0 }, new[] { 0 }, new[] { 0 } };
		/// <summary>
		/// Three sevens, which give the jackpot test its 10,000 win on a 100 bet.
		/// </summary>
		static readonly int[][] Sevens = { new[] { 3 }, new[] { 3 }, new[] { 3 } };
		/// <summary>
		/// A different single symbol on each reel, so there is no three of a kind; the max-bet
		/// spins lose their whole bet with it.
		/// </summary>
		static readonly int[][] Nothing = { new[] { 1 }, new[] { 2 }, new[] { 3 } };
		/// <summary>
		/// Stars on the first two reels only, with the third reel all sevens, so the test expects
		/// no pick bonus and no XP from it.
		/// </summary>
		static readonly int[][] TwoStars = { new[] { 5, 1, 2 }, new[] { 5, 2, 1 }, new[] { 3, 3, 3 } };
		/// <summary>
		/// A star on each of the three reels, which opens the pick bonus; a three-symbol strip
		/// shows every symbol at any stop.
		/// </summary>
		static readonly int[][] ThreeStars = { new[] { 5, 1, 2 }, new[] { 5, 2, 1 }, new[] { 5, 3, 3 } };

		/// <summary>
		/// Receives everything written to Console during a test, and the achievement checks search
		/// it for "Achievement granted:" lines.
		/// </summary>
		readonly StringWriter log = new StringWriter();
		/// <summary>
		/// The console writer from before the test, put back in Dispose so that later output no
		/// longer goes into this test's log.
		/// </summary>
		readonly TextWriter console = Console.Out;

		public ClassicSlotTests()
		{
			// Every test in this class runs with CASINO_SEED at 7, set before any test starts the
			// game.
			Environment.SetEnvironmentVariable("CASINO_SEED", "7");
			Console.SetOut(log);
		}

		public override void Dispose()
		{
			// Restored before the base class resets the engine and deletes the data folder.
			Console.SetOut(console);
			base.Dispose();
		}

		[Fact]
		public void SlotButtonDownloadsThenOpensTheSlotUnlessLocked()
		{
			Player.StartToLobby();
			// Each button is found by the scene it loads, then turned into the object path that
			// Click and Text take.
			string poker = Player.PathOf(SlotButton("VideoPoker").transform), slot = Player.PathOf(SlotButton("ClassicSlot").transform);
			// Video Poker shows its unlock level, 5, and a tap on it starts no download: after 30
			// frames it has no progress bar and nothing is cached.
			Assert.Equal("5", Player.Text(poker + "/LockedSprite/LockedLevel"));
			Player.Click(poker);
			Player.Frames(30);
			Assert.False(Player.Visible(poker + "/progressBar"));
			Assert.False(SlotButton("VideoPoker").Cached);

			Assert.False(Player.Visible(slot + "/LockedSprite"));
			// The reel slot is unlocked but not yet downloaded, so its disabled sprite and minimum
			// bet show until the first tap.
			Assert.True(Player.Visible(slot + "/disabledSprite"));
			Assert.True(Player.Visible(slot + "/minMaxBet"));
			Assert.Equal("Min Bet: 100", Player.Text(slot + "/minMaxBet/betAmtText"));
			Assert.False(Player.Visible(slot + "/progressBar"));
			Player.Click(slot);
			Player.Frames(3);
			// Three frames after the tap the download is under way, with progress strictly between
			// 1% and 99%.
			Assert.True(Player.Visible(slot + "/progressBar"));
			Assert.False(Player.Visible(slot + "/disabledSprite"));
			Assert.InRange(SlotButton("ClassicSlot").Progress, 0.01f, 0.99f);
			Player.FramesUntil(() => SlotButton("ClassicSlot").Cached, "the slot's bundles cached");
			Player.Frames(2);
			Assert.False(Player.Visible(slot + "/progressBar"));
			Assert.False(Player.Visible(slot + "/minMaxBet"));
			// Finishing the download leaves the player in the lobby, and only a second tap opens
			// the slot.
			Assert.Equal(Lobby.SCENE_NAME, SceneManager.GetActiveScene().name);

			Player.Click(slot);
			Player.FramesUntil(() => Slot.Instance != null, "the slot scene");
			Assert.Equal(Scenes.ClassicSlot, SceneManager.GetActiveScene().name);
			Assert.True(Player.Visible(Spin));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void SpinTakesTheBetPaysTheWinAndRefusesTooBigABet()
		{
			OpenSlot();
			// to the lobby and back: the second visit's dialogs answer, not the first's
			Player.Click("PersistentObjects(Clone)/HudOverlay/LobbyButton");
			Player.FramesUntil(() => Player.Visible("Lobby/LockedLobbyContainer/Page1/SlotButton(Clone)"), "the lobby");
			Player.Click("Lobby/LockedLobbyContainer/Page1/SlotButton(Clone)");
			Player.FramesUntil(() => Slot.Instance != null && Player.Visible(Balance), "the slot again");
			Player.Frames(2);
			long chips = PersistentDataManager.GetChips();
			Force(Cherries);
			Player.Click(Spin);
			// The 100 bet is taken at the tap, before the reels stop. The 500 won (5 lines × 5
			// credits × 20) comes after the wait, so the net is +400.
			Assert.Equal(chips - 100, PersistentDataManager.GetChips());
			Player.Wait(3);
			// five lines of three cherries, 5 a line credit at 20 a line
			Assert.Equal(chips + 400, PersistentDataManager.GetChips());
			Assert.Equal((chips + 400).ToString("#,##0"), Player.Text(Balance));
			Assert.Contains("Achievement granted: ACH_FIRST", log.ToString());
			// A 100 bet is not the maximum, so only the first-spin achievement is logged.
			Assert.DoesNotContain("ACH_MAXBET", log.ToString());

			// Seven bet-ups take the bet from 100 to the 10,000 that the spin below takes, and
			// that bet earns ACH_MAXBET.
			for (int i = 0; i < 7; i++)
			{
				Player.Click(BetUp);
			}
			Force(Nothing);
			Player.Click(Spin);
			Player.Wait(2);
			Assert.Equal(chips + 400 - 10000, PersistentDataManager.GetChips());
			Assert.Contains("Achievement granted: ACH_MAXBET", log.ToString());
			// With Nothing still set as the reels, each spin loses 10,000 until fewer than 10,000
			// chips remain.
			while (PersistentDataManager.GetChips() >= 10000)
			{
				Player.Click(Spin);
				Player.Wait(2);
			}
			// The insufficient-credits dialog stays hidden while the chips still covered the bet.
			Assert.False(Player.Visible(Root + "/SlotUI/InsufficientCreditsDialog"));
			chips = PersistentDataManager.GetChips();
			Player.Click(Spin);
			Player.Frames(2);
			// A spin the chips cannot cover takes nothing, shows the dialog and leaves the slot
			// ready.
			Assert.Equal(chips, PersistentDataManager.GetChips());
			Assert.True(Player.Visible(Root + "/SlotUI/InsufficientCreditsDialog"));
			Assert.Equal(SlotState.ready, Slot.Instance.state);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ThreeStarsOpenThePickBonusWhosePicksBecomeFreeSpins()
		{
			OpenSlot();
			long xp = PersistentDataManager.GetEXP();
			// Two stars are not enough: after 4 seconds there is no pick dialog and no XP.
			Force(TwoStars);
			Player.Click(Spin);
			Player.Wait(4);
			Assert.Null(Game.Find(Dialog));
			Assert.Equal(xp, PersistentDataManager.GetEXP());

			// Autospin is switched on so that the check below can see the bonus switch it off.
			AutospinMenu.AutoSpinning = true;
			Force(ThreeStars);
			Player.Click(Spin);
			Player.Wait(1.1f);
			Assert.True(Player.Visible(Root + "/Bonus/BonusCelebration"));
			Assert.Contains("bonus_start", Playing());
			// The three stars earn 3 XP as the bonus starts.
			Assert.Equal(xp + 3, PersistentDataManager.GetEXP());
			Assert.False(AutospinMenu.AutoSpinning);
			Player.Wait(2);
			Assert.False(Player.Visible(Root + "/Bonus/BonusCelebration"));
			// Two seconds later the celebration is gone and the pick dialog offers 12 tiles, with
			// its collect button hidden until the picks are made.
			Assert.Equal("Pick 3 and win!", Player.Text(Dialog + "/Frame/Total"));
			Assert.Equal(12, Game.Find(Dialog + "/Frame/Tiles").transform.childCount);
			Assert.False(Player.Visible(Dialog + "/Frame/CollectButton"));

			int won = 0;
			for (int i = 0; i < 3; i++)
			{
				Player.Click(Dialog + "/Frame/Tiles/PickButton(Clone)[" + i + "]");
				// Each picked tile shows its number of free spins, and their sum is the total the
				// dialog must show.
				won += int.Parse(Player.Text(Dialog + "/Frame/Tiles/PickButton(Clone)[" + i + "]/Spins"));
			}
			// A fourth pick is refused, so only the three picked tiles have their animators
			// enabled.
			Player.Click(Dialog + "/Frame/Tiles/PickButton(Clone)[3]");
			Player.Wait(1);
			Assert.Equal(3, Game.Find(Dialog + "/Frame/Tiles").GetComponentsInChildren<Animator>().Count(a => a.enabled));
			Assert.Equal("Total FREE Spins: " + won, Player.Text(Dialog + "/Frame/Total"));
			Player.Click(Dialog + "/Frame/CollectButton");
			// Collect closes the dialog within 1.1 seconds, and the free-spin overlay takes its
			// place.
			Player.Wait(1.1f);
			Assert.Null(Game.Find(Dialog));
			Assert.True(Player.Visible(Overlay));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void FreeSpinsPlayByThemselvesPauseForABonusThenEnd()
		{
			OpenSlot();
			// the bonus's start brings level 2: its dialog waits for the bonus's end
			PersistentDataManager.SetEXP(ExpManager.ExpForNextLevel - 3);
			long xp = PersistentDataManager.GetEXP();
			bool completed = false;
			// Flips completed on any BetCompleteEvent; it must stay false through the free spins
			// and turn true just after them.
			MessageSystem.GameEventBus.RegisterEventListener(typeof(MessageSystem.BetCompleteEvent), m => completed = true, 0);
			int spins = WinPickBonus();
			// The chips after the first bonus's collect, which the free spins must leave unchanged
			// (checked at the end).
			long chips = PersistentDataManager.GetChips();
			// Set before the first free spin plays, so that spin wins the pick bonus again.
			Force(ThreeStars);
			Player.Wait(1.1f);
			// the first free spin takes no bet and wins the bonus again: the free spins wait for it
			Assert.True(Player.Visible(Overlay));
			Assert.Equal((spins - 1).ToString(), Player.Text(Overlay + "/SpinsRemaining"));
			Player.Wait(5);
			// Five seconds on, the count has not moved and the slot is ready, because the free
			// spins wait while the second pick dialog is up.
			Assert.Equal((spins - 1).ToString(), Player.Text(Overlay + "/SpinsRemaining"));
			Assert.Equal(SlotState.ready, Slot.Instance.state);
			// Losing reels for the rest of the run, so no bonus comes again.
			Force(Nothing);
			// Adds the second bonus's spins, less the one already played. For example, with 10 and
			// then 8 picked, 9 were left, spins becomes 17, and 16 show once the next free spin
			// starts.
			spins += PickAndCollect() - 1;
			Player.Wait(0.5f);
			Assert.Equal((spins - 1).ToString(), Player.Text(Overlay + "/SpinsRemaining"));
			Assert.True(Slot.Instance.FreeSpinInProgress);
			Assert.False(completed);

			// Allows 70 frames for each free spin plus 60 more.
			Player.FramesUntil(() => !Player.Visible(Overlay), "the free spins' end", spins * 70 + 60);
			// The level-up dialog from the bonus start is still held back.
			Assert.Null(Game.Find(LevelUpTests.LevelUp + "LevelUpInitialDialog(Clone)"));
			Assert.False(Slot.Instance.FreeSpinInProgress);
			Assert.Equal(chips, PersistentDataManager.GetChips());
			Assert.Contains("bonus_end", Playing());
			// Sums the XP earned. Adding 10 for each level above 1 puts back the 10 XP that the
			// step to level 2 took, so the two bonus starts' 3 + 3, plus 5 more, must match.
			Assert.Equal(xp + 3 + 3 + 5, PersistentDataManager.GetEXP() + 10 * (PersistentDataManager.GetLevel() - 1));
			Player.Frames(1);
			// The BetCompleteEvent arrives one frame after the free spins end.
			Assert.True(completed);
			// Only now does the level-up sequence show.
			Player.FramesUntil(() => Game.Find(LevelUpTests.LevelUp + "LevelUpInitialDialog(Clone)") != null, "the level-up after the bonus");
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void JackpotShowsTheHighestReachedUntilTheBetChangesOrTheNextSpin()
		{
			OpenSlot();
			long xp = PersistentDataManager.GetEXP();
			Force(Sevens);
			Player.Click(Spin);
			Player.Wait(1.1f);
			// 10,000 on a 100 bet reaches all three thresholds (10, 25, 50 times): the highest shows
			Assert.True(Player.Visible(Root + "/Jackpots/Jackpot"));
			Assert.False(Player.Visible(Root + "/Jackpots/BigWin"));
			Assert.False(Player.Visible(Root + "/Jackpots/MegaWin"));
			Assert.Contains("jackpot_3", Playing());
			// The jackpot earns 8 XP and logs ACH_JACKPOT.
			Assert.Equal(xp + 8, PersistentDataManager.GetEXP());
			Assert.Contains("Achievement granted: ACH_JACKPOT", log.ToString());
			Player.Click(BetUp);
			// A bet change hides the banner at once.
			Assert.False(Player.Visible(Root + "/Jackpots/Jackpot"));

			// five lines of bars at 50 a line: 2,500 is ten times the 250 bet
			Force(new[] { new[] { 1 }, new[] { 1 }, new[] { 1 } });
			Player.Click(Spin);
			Player.Wait(1.1f);
			Assert.True(Player.Visible(Root + "/Jackpots/BigWin"));
			Assert.False(Player.Visible(Root + "/Jackpots/Jackpot"));
			Force(Nothing);
			Player.Click(Spin);
			// The next spin's tap hides the banner before the reels stop.
			Assert.False(Player.Visible(Root + "/Jackpots/BigWin"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void PaytableShowsEachSetsPaysForTheBetPerLine()
		{
			OpenSlot();
			const string Pays = Root + "/SlotUI/PaysDialog";
			Assert.False(Player.Visible(Pays));
			Player.Click(Root + "/SlotUI/PaytableButton");
			Assert.True(Player.Visible(Pays));
			Player.Frames(1);
			Assert.NotNull(Game.Find(Pays + "/PaytableBox1/Symbol/Cherry(Clone)"));
			Assert.False(Player.Visible(Pays + "/PaytableBox1/1xText"));
			// Pays are shown per line at 20 a line: cherries' two of a kind is 2 × 20, box 4's
			// three of a kind is 100 × 20, and box 1 shows no one-of-a-kind pay.
			Assert.Equal("2X 40", Player.Text(Pays + "/PaytableBox1/2xText"));
			Assert.Equal("3X 2,000", Player.Text(Pays + "/PaytableBox4/3xText"));
			Assert.Equal("2X 40", Player.Text(Pays + "/PaytableBox5/2xText"));
			Player.Click(Pays + "/CloseButton");
			Assert.False(Player.Visible(Pays));

			// One bet-up takes the line bet from 20 to 50, so the same pays read 5 × 50 = 250 and
			// 100 × 50 = 5,000.
			Player.Click(BetUp);
			Player.Click(Root + "/SlotUI/PaytableButton");
			Assert.Equal("3X 250", Player.Text(Pays + "/PaytableBox1/3xText"));
			Assert.Equal("3X 5,000", Player.Text(Pays + "/PaytableBox4/3xText"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		// ---- the player's steps ----

		/// <summary>From the lobby: the slot button downloads the slot, a second tap opens it.</summary>
		static void OpenSlot()
		{
			Player.StartToLobby();
			Player.Click(Player.PathOf(SlotButton("ClassicSlot").transform));
			// The first tap downloads, and the second tap, after caching, opens the scene.
			Player.FramesUntil(() => SlotButton("ClassicSlot").Cached, "the slot's bundles cached");
			Player.Click(Player.PathOf(SlotButton("ClassicSlot").transform));
			Player.FramesUntil(() => Slot.Instance != null && Player.Visible(Balance), "the slot scene");
			Player.Frames(2);
		}

		/// <summary>Three stars, the celebration, then the picks; returns the free spins won.</summary>
		static int WinPickBonus()
		{
			Force(ThreeStars);
			Player.Click(Spin);
			// Waits 1.1 seconds to the celebration plus 2 for it to give way to the pick dialog,
			// as in the bonus test.
			Player.Wait(3.1f);
			return PickAndCollect();
		}

		/// <summary>
		/// Picks the first three tiles, sums their spins, waits a second for the collect button and
		/// taps it; it does not wait for the dialog to close.
		/// </summary>
		static int PickAndCollect()
		{
			int won = 0;
			for (int i = 0; i < 3; i++)
			{
				Player.Click(Dialog + "/Frame/Tiles/PickButton(Clone)[" + i + "]");
				won += int.Parse(Player.Text(Dialog + "/Frame/Tiles/PickButton(Clone)[" + i + "]/Spins"));
			}
			Player.Wait(1);
			Player.Click(Dialog + "/Frame/CollectButton");
			return won;
		}

		static void Force(int[][] strips)
		{
			// Replaces the live slot's reels with one Reel per strip. Slot.Instance must already
			// exist, and the strips act on the next spin started after this call.
			Slot.Instance.reels = strips.Select(s => new Slot.Reel { symbols = s.ToList() }).ToList();
		}

		static LoadSlotButton SlotButton(string scene)
		{
			// Finds the lobby button that loads the given scene; First throws if no button loads
			// it.
			return UnityEngine.Object.FindObjectsOfType<LoadSlotButton>().First(b => b.slotSceneName == scene);
		}

		/// <summary>The clips that the game's sound player is playing.</summary>
		static List<string> Playing()
		{
			SFXPlayer player = UnityEngine.Object.FindObjectOfType<SFXPlayer>();
			// Reads the private m_playing field of the one SFXPlayer, and each entry's public clip
			// field gives the clip's name.
			IEnumerable playing = (IEnumerable)typeof(SFXPlayer).GetField("m_playing", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
			return playing.Cast<object>().Select(p => ((AudioClip)p.GetType().GetField("clip").GetValue(p)).name).ToList();
		}
	}
}
