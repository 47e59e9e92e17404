using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Casino.Tests
{
	/// <summary>Issue 11's tests start from the lobby and read the game's log.</summary>
	public abstract class StoreTestBase : GameTest
	{
		public const string PO = "PersistentObjects(Clone)/";
		public const string Store = PO + "IAPDialog/StoreDialog/";
		public const string Hud = PO + "HudOverlay/";

		protected StringWriter log;

		protected void ToLobby()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "11");
			Player.StartToLobby();
			Listen();
		}

		// what the game writes to its log from here on (analytics, OpenURL)
		protected void Listen()
		{
			log = new StringWriter();
			Console.SetOut(log);
		}

		public override void Dispose()
		{
			Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
			base.Dispose();
		}
	}

	/// <summary>
	/// The coin store, deeplinks, free chips and bust-out, each from the lobby that the player
	/// reaches.
	/// </summary>
	public class StoreTests : StoreTestBase
	{
		const string Chips = Store + "chips/Buttons/PurchaseButton(Clone)";

		[Fact]
		public void CoinStoreShowsTheCatalogueAndEndsUnpaid()
		{
			ToLobby();
			long chips = PersistentDataManager.GetChips();
			Player.Click(Hud + "SideStoreButton");
			Player.Frames(5);
			Assert.True(Player.Visible(Store + "chips"));
			Assert.Contains("store.open {store: chips, tag: side_button}", log.ToString());
			Assert.Equal("10,000 Chips", Player.Text(Chips + "[0]/Title"));
			Assert.Equal("$0.99", Player.Text(Chips + "[0]/BuyButton/Price"));
			Assert.Equal("Most Popular", Player.Text(Chips + "[1]/BurstSticker/Line1") + " " + Player.Text(Chips + "[1]/BurstSticker/Line2"));
			// the sale: its price, the struck non-sale price and its banner
			Assert.Equal("$7.99", Player.Text(Chips + "[2]/BuyButton/Price"));
			Assert.Equal("$9.99", Player.Text(Chips + "[2]/BuyButton/WasPrice/Price"));
			Assert.Equal("20% Off", Player.Text(Chips + "[2]/BannerTop/Line1"));
			// double chips (chipmultiplier 2): the chips before the boost struck through
			Assert.True(Player.Visible(Chips + "[3]/StruckDescription"));
			Assert.Equal("200,000 Chips", Player.Text(Chips + "[3]/StruckDescription"));

			// buying ends unpaid: no chips, the store says so
			Player.Click(Chips + "[0]");
			Player.Click(Chips + "[0]/BuyButton");
			Player.Frames(5);
			Assert.True(Player.Visible(PO + "IAPDialog/Purchase/PurchaseFailed"));
			Assert.Equal(chips, PersistentDataManager.GetChips());
			Player.Click(PO + "IAPDialog/Purchase/PurchaseFailed/OKButton");

			// the specials: the paid offer; the video offer has no ad, so no button
			Player.Click(Store + "SpecialsTab");
			Player.Frames(2);
			Assert.Equal("250,000 Chips", Player.Text(Store + "specialOffer/Buttons/PurchaseButton(Clone)/Title"));
			Assert.Single(Host.Game.Find(Store + "specialOffer/Buttons").transform);

			// a charm granted without payment (deeplink) is activated from the collection, not bought
			Deeplinking.Open("grantsku_com.wildtangent.wildtangentcasino.charms.clover");
			Assert.True(CharmManager.IsCharmOwned("clover"));
			Player.Click(Store + "CollectionTab");
			Player.Frames(2);
			Player.Click(Store + "collection/Buttons/CharmButton(Clone)/UseButton");
			Player.Frames(2);
			Assert.Equal("clover", CharmManager.EquippedCharm.Name);
			Assert.False(Player.Visible(Store.TrimEnd('/')));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void DeeplinksOpenGrantAndToggle()
		{
			ToLobby();
			long chips = PersistentDataManager.GetChips();
			Deeplinking.Open("store_charms");
			Player.Frames(2);
			Assert.True(Player.Visible(Store + "charms"));
			Assert.Contains("store.open {store: charms, tag: deeplink}", log.ToString());
			Host.Game.Find(PO + "IAPDialog").GetComponent<IAPDialog>().CloseStores();
			Deeplinking.Open("grantsku_5000");
			Deeplinking.Open("grantsku_com.wildtangent.wildtangentcasino.chips.chips_10000");
			Assert.Equal(chips + 15000, PersistentDataManager.GetChips());
			// buying through a link is unpaid too
			Deeplinking.Open("buysku_com.wildtangent.wildtangentcasino.chips.chips_60000");
			Player.Frames(3);
			Assert.Equal(chips + 15000, PersistentDataManager.GetChips());
			Assert.True(Player.Visible(PO + "IAPDialog/Purchase/PurchaseFailed"));
			long exp = PersistentDataManager.GetEXP();
			Deeplinking.Open("grantexp_1k");
			Assert.Equal(exp + 1000, PersistentDataManager.GetEXP());
			Deeplinking.Open("url_https://casino.local/news");
			Assert.Contains("OpenURL: https://casino.local/news", log.ToString());
			Deeplinking.Open("FBlogin");
			Player.Frames(10);
			// cancelled: back to the guest account, not retrying Facebook every frame
			Assert.Equal(LOGIN_TYPE.DEFAULT_LOGIN, PersistentDataManager.LoginPreference);
			Assert.True(AuthTokenManager.instance.GetAuthToken().IsTokenValid());
			Deeplinking.Open("disablelocal");
			Assert.Equal(0, PlayerPrefs.GetInt("localnotifications_enabled", 1));
			Deeplinking.Open("location.menu.settings");
			Assert.True(Player.Visible(PO + "SettingsDialog"));
			// the settings' toggle sends the push links
			Player.Click(PO + "SettingsDialog/PushToggle");
			Assert.Equal(0, PlayerPrefs.GetInt("servernotifications_enabled", 1));
			Assert.True(Player.Visible(PO + "SettingsDialog/PushToggle/Off"));
			Deeplinking.Open("nowhere");
			Assert.Contains("Deeplinking Unknown location: nowhere", log.ToString());
			Deeplinking.Open("location.game.BlackJack");
			Player.FramesUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BlackJack", "blackjack");
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ALinkTypedAtTheHostReachesTheGameFromAnyScene()
		{
			ToLobby();
			long chips = PersistentDataManager.GetChips();
			Player.Command("link location.game.ClassicSlot");
			Player.FramesUntil(() => Player.Visible("ClassicSlot"), "the reel slot");
			// the lobby is opened on its section after the scene change; the next link still runs
			Player.Command("link lobby_lobbylayout");
			Player.FramesUntil(() => Player.InLobby && UnityEngine.Object.FindObjectOfType<Lobby>().Ready, "the lobby");
			Player.Frames(2);
			Player.Command("link grantsku_5000");
			Player.Frames(1);
			Assert.Equal(chips + 5000, PersistentDataManager.GetChips());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void APaidChipPackAndAPaidCharmLand()
		{
			ToLobby();
			long chips = PersistentDataManager.GetChips();
			Player.Click(Hud + "SideStoreButton");
			Player.Frames(5);
			// the double pack: 200,000 chips times its chipmultiplier 2
			Unibiller.SetNextPurchaseSucceeds(true);
			Player.Click(Chips + "[3]");
			Player.Click(Chips + "[3]/BuyButton");
			Player.Frames(5);
			Assert.Equal(chips + 400000, PersistentDataManager.GetChips());
			Assert.False(Player.Visible(PO + "IAPDialog/Purchase/PurchaseFailed"));
			Player.Click(Store + "CloseButton");
			// level 2 offers the clover; bought, it is owned and the offer closes
			Deeplinking.Open("grantexp_10");
			LevelUpTests.WaitForDialog("LevelUpInitialDialog");
			LevelUpTests.Tap("LevelUpInitialDialog", "CloseButton");
			LevelUpTests.WaitForDialog("LevelUpChipReward");
			LevelUpTests.Tap("LevelUpChipReward", "XButton");
			LevelUpTests.WaitForDialog("LevelUpNewCharmUnlocked");
			Unibiller.SetNextPurchaseSucceeds(true);
			LevelUpTests.Tap("LevelUpNewCharmUnlocked", "BuyButton");
			Player.FramesUntil(() => Host.Game.Find(LevelUpTests.LevelUp).transform.childCount == 0, "the sequence to end");
			Assert.True(CharmManager.GetCharm("clover").Owned);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void FreeChipsCountDownAndPayWhenDue()
		{
			ToLobby();
			GameObject button = UnityEngine.Object.FindObjectOfType<AwardButton>().gameObject;
			// just collected: the countdown runs
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString());
			Player.Frames(2);
			Assert.Matches("^00:(10:00|09:5[89])$", button.transform.Find("Countdown").GetComponent<tk2dTextMesh>().text);
			Assert.False(button.transform.Find("Collect").gameObject.activeSelf);
			// twenty minutes later: collect pays 500 and the countdown starts again
			PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.AddMinutes(-20).ToString());
			Player.Frames(2);
			Assert.True(button.transform.Find("Collect").gameObject.activeSelf);
			long chips = PersistentDataManager.GetChips();
			button.GetComponent<tk2dUIItem>().SimulateClick();
			Player.Frames(2);
			Assert.Equal(chips + 500, PersistentDataManager.GetChips());
			Assert.StartsWith("00:", button.transform.Find("Countdown").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BustOutOpensTheChipStoreAndTheRebuyCountSurvivesARestart()
		{
			ToLobby();
			PersistentDataManager.ModifyChipCount(10 - PersistentDataManager.GetChips());
			UnityEngine.SceneManagement.SceneManager.LoadScene("ClassicSlot");
			Player.Frames(30);
			Player.Click("ClassicSlot/Slot/SpinButton");
			Player.Frames(30);
			Assert.Contains("Analytics: insufficientchips", log.ToString());
			Assert.Contains("store.open {store: chips, tag: bustout}", log.ToString());
			Assert.True(Player.Visible(Store + "chips"));
			Assert.True(Player.Visible("ClassicSlot/SlotUI/InsufficientCreditsDialog"));
			// the get-coins button opens the chip store too
			Host.Game.Find(PO + "IAPDialog").GetComponent<IAPDialog>().CloseStores();
			Player.Click("ClassicSlot/Slot/GetCoinsButton");
			Assert.True(Player.Visible(Store + "chips"));

			// a rebuy taken (the award dialog closed) is counted, and the count is kept
			RebuyManager rebuy = UnityEngine.Object.FindObjectOfType<RebuyManager>();
			Assert.Equal(2000, rebuy.GetInterstitialReward());
			Player.Send(PO.TrimEnd('/'), "AwardDialogClosed");
			Assert.Equal(1000, rebuy.GetInterstitialReward());
			Player.Wait(12f);
			Player.NewStart();
			Player.FramesUntil(() => Player.InLobby, "the lobby");
			Player.Frames(30);
			Assert.Equal(1000, UnityEngine.Object.FindObjectOfType<RebuyManager>().GetInterstitialReward());
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
