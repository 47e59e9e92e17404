/*
 * Tests the level-up sequence started from the lobby, checking each reward dialog's texts, the
 * chips paid, the unlocked game and the end of the sequence. StartAndGrantExp fixes the seed at 1,
 * starts to the lobby, stores the exception count in ExceptionsAtStart and grants XP;
 * WaitForDialog and Tap then step through the dialogs in order. CharmTests also uses these helpers
 * and the shared count, so a test must call StartAndGrantExp, or set ExceptionsAtStart itself,
 * before it compares against the count.
 */
using System;
using UnityEngine;
using Xunit;

namespace Casino.Tests
{
	/// <summary>
	/// Level-ups from the lobby: XP arrives by the "grantexp_" deeplink (Deeplinking.Open, as a
	/// link opened on the device), the reward dialogs show one at a time and the player taps them.
	/// </summary>
	public class LevelUpTests : GameTest
	{
		/// <summary>
		/// The parent of the shade and the dialogs; its child count reaching 0 means the sequence
		/// has ended.
		/// </summary>
		internal const string LevelUp = "PersistentObjects(Clone)/LevelUp/";

		/// <summary>Exceptions before the level-up (the start's own) are not counted.</summary>
		internal static int ExceptionsAtStart;

		/// <summary>
		/// The seed is set before the start and the count is taken after it, so only exceptions
		/// from the XP grant on are compared.
		/// </summary>
		internal static void StartAndGrantExp(int exp)
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "1");
			Player.StartToLobby();
			ExceptionsAtStart = Engine.ExceptionCount;
			Deeplinking.Open("grantexp_" + exp);
		}

		/// <summary>Waits until the dialog is the only one up (the one before it is gone).</summary>
		internal static void WaitForDialog(string dialog)
		{
			// Two children are the shade and this dialog; a previous dialog still present would
			// make three.
			Player.FramesUntil(() => Player.Visible(LevelUp + dialog + "(Clone)") && Host.Game.Find(LevelUp).transform.childCount == 2, dialog + " alone over the shade");
		}

		internal static void Tap(string dialog, string button)
		{
			Player.Click(LevelUp + dialog + "(Clone)/" + button);
		}

		/// <summary>
		/// Counts lobby buttons whose LockedSprite is active.
		/// </summary>
		static int LockedGames()
		{
			int locked = 0;
			foreach (LoadSlotButton button in UnityEngine.Object.FindObjectsOfType<LoadSlotButton>())
			{
				locked += button.transform.Find("LockedSprite").gameObject.activeSelf ? 1 : 0;
			}
			return locked;
		}

		[Fact]
		public void ExpToLevelFive_ShowsEachRewardInTurn_ThenTheLevelAndTheUnlockedGame()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "1");
			Player.StartToLobby();
			ExceptionsAtStart = Engine.ExceptionCount;
			// One game is locked at the start, and level 5 unlocks it as Video Poker.
			Assert.Equal(1, LockedGames());
			long chips = PersistentDataManager.GetChips();
			// 10 + 20 + 30 + 40 XP: levels 2 to 5 at once, one sequence with level 5's rewards
			Deeplinking.Open("grantexp_100");
			WaitForDialog("LevelUpInitialDialog");
			Assert.Equal("LEVEL UP! Log In Now! Get 20,000 Chips", Player.Text(LevelUp + "LevelUpInitialDialog(Clone)/Title") + " " + Player.Text(LevelUp + "LevelUpInitialDialog(Clone)/UpperText") + " " + Player.Text(LevelUp + "LevelUpInitialDialog(Clone)/LowerText"));
			Assert.Equal("5", Player.Text("PersistentObjects(Clone)/HudOverlay/Level"));
			// The chip reward does not appear on its own: after 60 frames it is still waiting for
			// the initial dialog to close.
			Player.Frames(60);
			Assert.Null(Host.Game.Find(LevelUp + "LevelUpChipReward(Clone)"));
			Tap("LevelUpInitialDialog", "CloseButton");

			WaitForDialog("LevelUpChipReward");
			Assert.Equal("2,500", Player.Text(LevelUp + "LevelUpChipReward(Clone)/Chips"));
			Tap("LevelUpChipReward", "OKButton");
			// OK pays the 2,500 at once, and the flying chip icons follow.
			Assert.Equal(chips + 2500, PersistentDataManager.GetChips());
			Player.Frames(10);
			Assert.NotNull(Host.Game.Find("ChipIcon(Clone)"));

			// the chips fly for CloseDelay, then the unlocked game shows
			WaitForDialog("LevelUpNewGame");
			Assert.Equal("Video Poker", Player.Text(LevelUp + "LevelUpNewGame(Clone)/GameName"));
			Assert.Equal("Jacks or better, with a hi-lo double-up.", Player.Text(LevelUp + "LevelUpNewGame(Clone)/Description0"));
			Tap("LevelUpNewGame", "CloseButton");
			// The shade goes with the last dialog.
			Player.FramesUntil(() => Host.Game.Find(LevelUp).transform.childCount == 0, "the shade and dialogs gone");

			Assert.Equal(5u, ExpManager.Level);
			Assert.Equal(0, LockedGames());
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);
		}

		[Fact]
		public void ChipRewardX_PaysWithoutFlyingChips_AndNewGamePlay_LoadsTheGame()
		{
			StartAndGrantExp(100);
			long chips = PersistentDataManager.GetChips();
			WaitForDialog("LevelUpInitialDialog");
			Tap("LevelUpInitialDialog", "CloseButton");
			WaitForDialog("LevelUpChipReward");
			// X pays the same 2,500 but sends no chip icons.
			Tap("LevelUpChipReward", "XButton");
			Assert.Equal(chips + 2500, PersistentDataManager.GetChips());
			WaitForDialog("LevelUpNewGame");
			Assert.Null(Host.Game.Find("ChipIcon(Clone)"));
			// the game is asked to load once: no "level load in progress" or "already loaded" errors
			string log = Player.Logged(() =>
			{
				Tap("LevelUpNewGame", "PlayButton");
				Player.FramesUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "VideoPoker", "the video poker scene");
				Player.Frames(30);
			});
			Assert.DoesNotContain("[error]", log);
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);
		}

		[Fact]
		public void LevelTwo_OffersTheCharmsForSale_WithStorePrices_AndBuyingEndsUnpaid()
		{
			// 10 XP is exactly level 2, whose chip reward is 1,000.
			StartAndGrantExp(10);
			WaitForDialog("LevelUpInitialDialog");
			Tap("LevelUpInitialDialog", "CloseButton");
			WaitForDialog("LevelUpChipReward");
			Assert.Equal("1,000", Player.Text(LevelUp + "LevelUpChipReward(Clone)/Chips"));
			Tap("LevelUpChipReward", "XButton");
			WaitForDialog("LevelUpNewCharmUnlocked");
			string dialog = LevelUp + "LevelUpNewCharmUnlocked(Clone)/";
			Assert.Equal("Lucky Clover $0.99 $1.99", Player.Text(dialog + "CharmName") + " " + Player.Text(dialog + "SalePrice") + " " + Player.Text(dialog + "NormalPrice"));
			Assert.Matches("^Earn 50 ?% more VIP with every bet!$", Player.Text(dialog + "VIPFrame/Text"));
			Assert.False(Player.Visible(dialog + "ChipFrame"));
			// Buy leaves the clover unowned and the dialog open with its buy button.
			Tap("LevelUpNewCharmUnlocked", "BuyButton");
			Player.Frames(30);
			Assert.False(CharmManager.GetCharm("clover").Owned);
			Assert.True(Player.Visible(dialog + "BuyButton"));
			Tap("LevelUpNewCharmUnlocked", "CloseButton");
			Player.FramesUntil(() => Host.Game.Find(LevelUp).transform.childCount == 0, "the sequence to end");
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);
		}

		[Fact]
		public void LevelTen_FriendBonus_ShowsWhatAGuestCouldEarn()
		{
			// 10 + 20 + … + 90 = 450 XP reaches level 10, whose chip reward is 5,000.
			StartAndGrantExp(450);
			WaitForDialog("LevelUpInitialDialog");
			Tap("LevelUpInitialDialog", "CloseButton");
			WaitForDialog("LevelUpChipReward");
			Assert.Equal("5,000", Player.Text(LevelUp + "LevelUpChipReward(Clone)/Chips"));
			Tap("LevelUpChipReward", "XButton");
			WaitForDialog("LevelUpSocialBonusLogin");
			Assert.Equal("You could be earning\n200 chips per friend!", Player.Text(LevelUp + "LevelUpSocialBonusLogin(Clone)/Text"));
			Tap("LevelUpSocialBonusLogin", "CloseButton");
			Player.FramesUntil(() => Host.Game.Find(LevelUp).transform.childCount == 0, "the sequence to end");
			Assert.Equal("10", Player.Text("PersistentObjects(Clone)/HudOverlay/Level"));
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);
		}
	}
}
