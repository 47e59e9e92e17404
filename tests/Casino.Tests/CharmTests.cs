using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Casino.Tests.LevelUpTests;

namespace Casino.Tests
{
	/// <summary>
	/// Luck charms: won at a level-up or granted, used from the level-up dialog or the collection,
	/// shown by the HUD's charm button, boosting XP and slot wins, kept over a restart.
	/// </summary>
	public class CharmTests : GameTest
	{
		const string Hud = "PersistentObjects(Clone)/HudOverlay/CharmFrame/";

		[Fact]
		public void LevelFourCharm_UseIt_ShowsInTheHud_BoostsXp_AndIsKeptOverARestart()
		{
			// 10 + 20 + 30 XP: level 4 awards the clover (+50% XP for an hour)
			StartAndGrantExp(60);
			WaitForDialog("LevelUpInitialDialog");
			Tap("LevelUpInitialDialog", "CloseButton");
			WaitForDialog("LevelUpChipReward");
			Tap("LevelUpChipReward", "XButton");
			WaitForDialog("LevelUpNewCharm");
			Assert.Equal("Lucky Clover", Player.Text(LevelUp + "LevelUpNewCharm(Clone)/CharmName"));
			Tap("LevelUpNewCharm", "UseButton");
			Player.FramesUntil(() => Host.Game.Find(LevelUp).transform.childCount == 0, "the sequence to end");

			string button = Hud + "UpperFrame/LuckCharmButton/";
			Assert.True(Player.Visible(button + "EquippedFrame"));
			Assert.False(Player.Visible(button + "EmptyFrame"));
			Assert.Equal("Lucky Clover", Player.Text(button + "EquippedFrame/Name"));
			Assert.Matches("^(1:00:00|59:5\\d)$", Player.Text(button + "EquippedFrame/Countdown"));

			// 10 XP and the clover's 50%: 15, and the charm shows "+5"
			long exp = PersistentDataManager.GetEXP();
			Deeplinking.Open("grantexp_10");
			Assert.Equal(exp + 15, PersistentDataManager.GetEXP());
			Player.Frames(2);
			Assert.Equal("+5", Player.Text(button + "ExpBonusPopup(Clone)"));
			Player.Wait(2f);
			Assert.Null(Host.Game.Find(button + "ExpBonusPopup(Clone)"));
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);

			// quit saves the owned and equipped charm in the "CharmsOwned" blob; a new start reads it
			Player.NewStart();
			Player.FramesUntil(() => Player.InLobby && CharmManager.EquippedCharm != null, "the lobby with the clover equipped again");
			Assert.True(CharmManager.GetCharm("clover").Owned);
			Assert.False(CharmManager.GetCharm("horseshoe").Owned);
			Player.Frames(2);
			Assert.Equal("Lucky Clover", Player.Text(button + "EquippedFrame/Name"));
		}

		[Fact]
		public void ACharmWithoutIconDescriptionOrCooldownInTheConfigStillLoads()
		{
			// the config with the clover's charmIcon, charmDescription and timeBetweenUses left out
			string folder = Path.Combine(DataFolder, "config");
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(WildTangent.ConfigFolder.Find(), "*.json"))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "sc-charmconfig.json")));
			JsonObject clover = config["charmList"][0].AsObject();
			clover.Remove("charmIcon");
			clover.Remove("charmDescription");
			clover.Remove("timeBetweenUses");
			File.WriteAllText(Path.Combine(folder, "sc-charmconfig.json"), config.ToJsonString());
			Environment.SetEnvironmentVariable("CASINO_CONFIG", folder);
			try
			{
				Player.StartToLobby();
				Assert.Equal("Lucky Clover", CharmManager.GetCharm("clover").DisplayName);
				Assert.Equal("charm_horseshoe", CharmManager.GetCharm("horseshoe").Image);
			}
			finally
			{
				Environment.SetEnvironmentVariable("CASINO_CONFIG", null);
			}
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void InASlot_TheTipShowsTheBonuses_TheCollectionSwapsCharms_ADoubleCharmBoostsTheWins()
		{
			StartAndGrantExp(60);
			WaitForDialog("LevelUpInitialDialog");
			Tap("LevelUpInitialDialog", "CloseButton");
			WaitForDialog("LevelUpChipReward");
			Tap("LevelUpChipReward", "XButton");
			WaitForDialog("LevelUpNewCharm");
			Tap("LevelUpNewCharm", "UseButton");
			// a horseshoe granted: +25% chips won and +100% XP, for 1800.0 seconds
			Deeplinking.Open("grantsku_com.wildtangent.wildtangentcasino.charms.horseshoe");
			Deeplinking.Open("location.game.ClassicSlot");
			Player.FramesUntil(() => Player.Visible("ClassicSlot") && Player.Visible(Hud + "LowerFrame"), "the reel slot with the lower charm frame");
			string button = Hud + "LowerFrame/LuckCharmButton/";
			Player.Click(button.TrimEnd('/'));
			string single = button + "CharmToolTip(Clone)/SingleBonusToolTip/";
			Assert.True(Player.Visible(single + "VIP"));
			Assert.False(Player.Visible(single + "Chip"));
			Assert.Matches("^\\+50 ?%$", Player.Text(single + "VIP/Bonus"));
			Player.Click(single + "ChangeCharmButton");
			string collection = "PersistentObjects(Clone)/IAPDialog/StoreDialog/collection/Buttons/";
			Player.FramesUntil(() => Player.Visible(collection + "CharmButton(Clone)[1]/UseButton"), "the horseshoe's Use in the collection");
			Player.Click(collection + "CharmButton(Clone)[1]/UseButton");
			Player.Frames(2);
			Assert.Equal("Horseshoe", CharmManager.EquippedCharm.DisplayName);
			Assert.Matches("^(30:00|29:5\\d)$", Player.Text(button + "EquippedFrame/Countdown"));

			// a tap on the charm in a game shows its two bonuses
			Player.Click(button.TrimEnd('/'));
			string tip = button + "CharmToolTip(Clone)/DoubleBonusToolTip/";
			Assert.True(Player.Visible(tip));
			Assert.Matches("^\\+25 ?%$", Player.Text(tip + "ChipBonus"));
			Assert.Matches("^\\+100 ?%$", Player.Text(tip + "VIPBonus"));

			// spins until one wins: the win and a quarter more, the quarter shown by the charm
			int won = 0;
			for (int spin = 0; spin < 50 && won == 0; spin++)
			{
				long before = PersistentDataManager.GetChips();
				Player.Click("ClassicSlot/Slot/SpinButton");
				Player.FramesUntil(() => Slot.Instance.state != SlotState.spinning, "the reels to stop");
				won = Slot.Instance.refs.wins.data.won;
				if (won > 0)
				{
					int bonus = (int)Math.Ceiling(won * 0.25);
					Assert.Equal(before - Slot.Instance.refs.wins.data.bet + won + bonus, PersistentDataManager.GetChips());
					Assert.Equal("+" + bonus.ToString("N0"), Player.Text(button + "ChipBonusPopup(Clone)"));
				}
				Player.Wait(3f);
			}
			Assert.True(won > 0);
			Assert.Equal(ExceptionsAtStart, Engine.ExceptionCount);
		}
	}
}
