/*
 * Start-up and first-play tests driven through Player's helpers: each test boots the game, plays
 * frames until an expected state, then asserts on the active scene, the hierarchy's visible texts,
 * persistent data and the engine's exception count. Config-error cases put an altered copy of the
 * config folder in CASINO_CONFIG before NewStart, so only the restarted game reads it. Dispose
 * clears that variable, so later tests read the default config. Count checks that objects are not
 * duplicated, such as lobby cameras or error dialogs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Casino.Tests.Player;

namespace Casino.Tests
{
	/// <summary>
	/// Issue 4: the start, the first play, the lobby, the network error and the player's kept data.
	/// </summary>
	public class StartTests : GameTest
	{
		const string Hud = "PersistentObjects(Clone)/HudOverlay";
		const string Grid = "Lobby/LockedLobbyContainer";
		/// <summary>
		/// Used as a bare name with Count and joined to its parent path when tapping its OK button.
		/// </summary>
		const string NetworkError = "DLG_NETWORK_ERROR(Clone)";

		public StartTests()
		{
			// Set in the constructor, before any test body boots the game, so every run here uses
			// the same CASINO_SEED.
			Environment.SetEnvironmentVariable("CASINO_SEED", "4");
		}

		static int Count(string name)
		{
			// FindObjectsOfType returns only active objects, so a hidden copy is not counted;
			// names must match exactly, clone suffix included.
			return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);
		}

		// a copy of config/ with some keys changed or (null) left out, served instead of config/
		string Config(params string[] keyAndJson)
		{
			// Kept under the test's DataFolder, so the copy belongs to this test.
			string folder = Path.Combine(DataFolder, "config");
			Directory.CreateDirectory(folder);
			// The source config folder is reached five levels above the test binaries; overwrite
			// is on, so a copy left by an earlier call is refreshed.
			foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "../../../../../config"), "*.json"))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
			}
			// Arguments come in pairs, key then JSON: Config("sc-lobby", null) copies every file,
			// then deletes sc-lobby.json.
			for (int i = 0; i < keyAndJson.Length; i += 2)
			{
				string path = Path.Combine(folder, keyAndJson[i] + ".json");
				if (keyAndJson[i + 1] == null)
				{
					File.Delete(path);
				}
				else
				{
					File.WriteAllText(path, keyAndJson[i + 1]);
				}
			}
			// This path is what the tests set as CASINO_CONFIG.
			return folder;
		}

		public override void Dispose()
		{
			// Cleared before base teardown, so a following test in the same process does not
			// inherit an altered config.
			Environment.SetEnvironmentVariable("CASINO_CONFIG", null);
			base.Dispose();
		}

		[Fact]
		public void FirstStart_LogsInAsGuest_IntroOverSuperSevensGrantsStartingChipsOnce_NextStartGoesToTheLobby()
		{
			StartToWelcome();
			// signed in as this device's guest, the token kept; the intro kept over SuperSevens
			string guest = PersistentDataManager.UserName;
			Assert.NotEmpty(guest);
			Assert.NotEmpty(PlayerPrefs.GetString("authToken"));
			Assert.Equal("SuperSevens", SceneManager.GetActiveScene().name);
			Assert.Equal("25,000", Text("FTUEIntro(Clone)/StartingChipAward"));
			// Taken before Let's Play, so the grant is measured as a difference.
			long chips = PersistentDataManager.GetChips();

			Click(LetsPlay);
			// The second tap checks that the 25,000 is granted once, not once per tap.
			Click(LetsPlay);
			FramesUntil(() => PersistentDataManager.FTUEComplete() && Host.Game.Find("FTUEIntro(Clone)") == null, "the intro's end");
			// The HUD balance lags the stored count; 120 frames let it catch up before it is read.
			Frames(120);
			Assert.Equal(chips + 25000, PersistentDataManager.GetChips());
			Assert.Equal((chips + 25000).ToString("#,##0"), Text(Hud + "/Balance"));
			Assert.Equal((int)PersistentDataManager.FTUEStates.FTUE_COMPLETE, PlayerPrefs.GetInt("FTUE"));
			Assert.Equal(0, Engine.ExceptionCount);

			// the next start: the same account (not a new one), its chips, XP and level from the server
			// the loading bar counts the lobby bundle too: not full until it is loaded
			NewStart();
			// Records the highest bar value seen while the lobby bundle is still unloaded; it must
			// land between 0.5 and 0.99, so the bar is neither stuck nor full early.
			float shown = 0f;
			FramesUntil(() =>
			{
				GameObject bar = Host.Game.Find("LoadingScene/ProgressBar");
				if (bar != null && !LobbyBundleHelper.BundleLoaded(BundleDefinitionManager.LobbyDefinition.URL))
				{
					shown = Math.Max(shown, bar.GetComponent<tk2dUIProgressBar>().Value);
				}
				return InLobby;
			}, "the lobby on the next start");
			Assert.InRange(shown, 0.5f, 0.99f);
			Assert.Equal(guest, PersistentDataManager.UserName);
			Assert.Equal(chips + 25000, PersistentDataManager.GetChips());
			Assert.Equal(1, PersistentDataManager.GetLevel());
			// The returning player still has the level 1 and 1 XP the server holds.
			Assert.Equal(1, PersistentDataManager.GetEXP());
			Assert.Null(Host.Game.Find("FTUEIntro(Clone)"));
			Assert.Equal("1", Text(Hud + "/Level"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Lobby_GridOpensByLevel_SceneButtonLoadsItsGame_LobbyButtonComesBack_SettingsButtonMovesWithIt()
		{
			StartToLobby();
			Transform settings = Host.Game.Find(Hud + "/SettingsButton").transform;
			// 0 is the lobby height; in a game it becomes -1, and it is checked again after
			// returning.
			Assert.Equal(0f, settings.localPosition.y);
			Assert.Null(Host.Game.Find("PreLobbyLoadingScreen"));
			Assert.False(Visible("Lobby/LoadingScreen"));
			Assert.Equal("Version 1.51", Text("Lobby/Version"));
			// level 1: blackjack and the first slots open, video poker locked until level 5
			Assert.False(Visible(Grid + "/Page0/SceneButton(Clone)/LockedSprite"));
			Assert.False(Visible(Grid + "/Page0/SlotButton(Clone)/LockedSprite"));
			Assert.True(Visible(Grid + "/Page2/SlotButton(Clone)/LockedSprite"));
			Assert.Equal("5", Text(Grid + "/Page2/SlotButton(Clone)/LockedSprite/LockedLevel"));
			Assert.False(Visible(Hud + "/LobbyButton"));
			// Checked again after the round trip, so returning to the lobby must not add a second
			// camera.
			Assert.Equal(1, Count("LobbyCamera(Clone)"));

			// tapping a locked game does nothing
			Click(Grid + "/Page2/SlotButton(Clone)");
			Frames(30);
			Assert.Equal("lobby_scene", SceneManager.GetActiveScene().name);

			// the scene's loading screen covers the load and is gone once BlackJack is up; the
			// settings button sits at the slot height in a game, at the lobby height back in the lobby
			Click(Grid + "/Page0/SceneButton(Clone)");
			FramesUntil(() => SceneManager.GetActiveScene().name == "BlackJack", "BlackJack");
			Assert.Equal(-1f, settings.localPosition.y);
			Frames(30);
			Assert.NotNull(Host.Game.Find("PersistentObjects(Clone)/SceneLoadingScreen(Clone)"));
			// The scene loading screen stays in the hierarchy but inactive once BlackJack is up.
			Assert.False(Visible("PersistentObjects(Clone)/SceneLoadingScreen(Clone)"));
			Assert.True(Visible(Hud + "/LobbyButton"));

			Click(Hud + "/LobbyButton");
			FramesUntil(() => InLobby, "the lobby again");
			Assert.Equal(0f, settings.localPosition.y);
			Assert.Equal(1, Count("LobbyCamera(Clone)"));
			Assert.Equal(1, Count("PersistentObjects(Clone)"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Lobby_OptionalUpdateShowsTheNewVersionDialog_AMissingConfigAfterItShowsTheErrorAndIsRetried()
		{
			FirstPlay();
			// Minimum 1.0 with latest 9.0 makes the update optional for version 1.51; sc-lobby is
			// deleted, so the lobby's config fails once the dialog closes.
			Environment.SetEnvironmentVariable("CASINO_CONFIG", Config("sc-version", "{\"gp_minappversion\":\"1.0\",\"gp_appversion\":\"9.0\",\"gp_updateurl\":\"https://example.invalid/app\"}", "sc-lobby", null));
			NewStart();
			const string update = "PersistentDataManager(Clone)/DLG_NEW_VERSION(Clone)";
			const string error = "PersistentDataManager(Clone)/" + NetworkError;
			FramesUntil(() => Visible(update), "the new-version dialog");
			Assert.Equal("A new version of the game is available.", Text(update + "/Message"));
			Click(update + "/CloseButton");
			Frames(60);
			// sc-lobby is missing: one network error, not one a frame
			Assert.Null(Host.Game.Find(update));
			// Sixty frames after closing the dialog there must be one error dialog, not one per
			// frame.
			Assert.Equal(1, Count(NetworkError));
			Click(error + "/OKButton");
			Frames(60);
			// dismissing it retries the configs (the lobby does not hang silently)
			Assert.Equal(1, Count(NetworkError));
			// After OK the lobby is back waiting for configs, which shows a retry began.
			Assert.Equal(Lobby.LobbyState.WAITING_FOR_CONFIG, Lobby.state);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void Lobby_WithACommaDecimalLocale_TheVersionsStillCompare()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes decimals with a comma; the finally block restores the culture even if
			// the test fails.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				FirstPlay();
				Environment.SetEnvironmentVariable("CASINO_CONFIG", Config("sc-version", "{\"gp_minappversion\":\"1.0\",\"gp_appversion\":\"1.6\",\"gp_updateurl\":\"https://example.invalid/app\"}"));
				NewStart();
				// 1.51 is older than 1.6
				FramesUntil(() => Visible("PersistentDataManager(Clone)/DLG_NEW_VERSION(Clone)"), "the new-version dialog");
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void LobbyBundles_AListenerToldOfABundleMayAskForItAgainOrForAnother()
		{
			StartToLobby();
			LevelDefinition slot = BundleDefinitionManager.getSlotDefinition("ClassicSlot");
			AssetBundle again = null, other = null;
			// Both further requests are made from inside the first completion callback: the same
			// bundle again and the slot's first other bundle.
			LobbyBundleHelper.loadAssetBundleAsync(slot.sceneBundleDef.URL, slot.sceneBundleDef.Version, bundle =>
			{
				LobbyBundleHelper.loadAssetBundleAsync(slot.sceneBundleDef.URL, slot.sceneBundleDef.Version, b => again = b);
				LobbyBundleHelper.loadAssetBundleAsync(slot.bundleDefs[0].URL, slot.bundleDefs[0].Version, b => other = b);
			});
			// Each nested callback must receive a bundle for the wait to end.
			FramesUntil(() => again != null && other != null, "both bundles");
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void NetworkError_AMissingWheelConfigLeavesTheSpinOffAndTheLobbyOpens()
		{
			FirstPlay();
			// Made due before the wheel config is removed, so without the config the spin would
			// otherwise start.
			DailySpinDue();
			Environment.SetEnvironmentVariable("CASINO_CONFIG", Config("sc-dailyspinconfig", null));
			NewStart();
			FramesUntil(() => InLobby, "the lobby without a wheel config");
			// the daily spin that is due does not start
			Assert.False(Visible("BigSpin(Clone)/Wheel"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void NetworkError_AFailedLobbyBundleShowsTheDialogOnceWhileItRetries()
		{
			FirstPlay();
			// Only the lobby bundle's path is changed, so just that download fails.
			Environment.SetEnvironmentVariable("CASINO_CONFIG", Config("sc-bundles", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../../config/sc-bundles.json")).Replace("android/lobby", "android/nolobby")));
			NewStart();
			FramesUntil(() => Count(NetworkError) > 0, "the network error");
			// Ten seconds of frames at 60 per second, enough for several retries, still leave one
			// dialog and the game in loading_scene.
			Frames(600);
			Assert.Equal(1, Count(NetworkError));
			Assert.Equal("loading_scene", SceneManager.GetActiveScene().name);
			Click("PersistentDataManager(Clone)/" + NetworkError + "/OKButton");
			Frames(2);
			Assert.Equal(0, Count(NetworkError));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void LoadingScreen_AHandlerOfItsEndStartsANewRoundThatStaysShownUntilItsConditionsAreDone()
		{
			LoadingScreen screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
			int rounds = 0;
			// Only the first completion starts a new round, with one condition, so rounds stops at
			// 2.
			screen.OnComplete += () => { if (++rounds == 1) screen.Activate(1); };
			screen.Activate(1);
			screen.ConditionCompleted();
			// Two frames pass without the second condition, so the new round must stay shown.
			Frames(2);
			Assert.Equal(1, rounds);
			Assert.True(screen.gameObject.activeSelf);
			screen.ConditionCompleted();
			Assert.Equal(2, rounds);
			Assert.False(screen.gameObject.activeSelf);
		}

		[Fact]
		public void KeptData_ABalanceStoreThatKeepsNoDeltaStillSavesItsValue()
		{
			// Starts at 5; adding 10 and forcing a save must write 15 under "gems_cache".
			BalanceDataStore store = new GameObject("Store").AddComponent<BalanceDataStore>().Init("gems", 5);
			store.AddValue(10);
			store.ForceSave();
			Assert.Equal(15, PlayerPrefs.GetInt("gems_cache"));
		}

		[Fact]
		public void KeptData_TheLastPlayedCheckThatWaitsForTheSaveBlobWritesItInAFrame()
		{
			// on the first start the check waits for the save blob, polled by a 5 s timer
			Host.Game.Boot();
			FramesUntil(() => PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID), "the save blob");
			// Real time, not frames: 5.5 s lets the 5 s timer come due.
			System.Threading.Thread.Sleep(5500);
			Assert.Null(PersistentDataManager.GetBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastPlayTime));
			// The write happens on the next frame, not during the sleep.
			Frames(1);
			Assert.NotNull(PersistentDataManager.GetBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastPlayTime));
		}

		[Fact]
		public void KeptData_ChipsXpLevelFtueAndSettingsOutlastQuitAndANewStart()
		{
			StartToLobby();
			// The expected count is taken before the 1,500 is spent.
			long chips = PersistentDataManager.GetChips() - 1500;
			PersistentDataManager.ModifyChipCount(-1500);
			PersistentDataManager.AddEXP(7);
			BackendFactory.GetBackendInstance().SetMusicVolume(0.25f);
			// A host pause then resume, before the quit.
			Command("pause");
			Command("resume");
			Frames(30);

			NewStart();
			// One frame after the restart the count already comes from the local save.
			Frames(1);
			// the local save shows the kept chips before the server answers
			Assert.Equal(chips, PersistentDataManager.GetChips());
			FramesUntil(() => InLobby, "the lobby after the new start");
			Assert.Equal(chips, PersistentDataManager.GetChips());
			// 1 XP from the first play plus the 7 added here.
			Assert.Equal(8, PersistentDataManager.GetEXP());
			Assert.Equal(1, PersistentDataManager.GetLevel());
			Assert.True(PersistentDataManager.FTUEComplete());
			Assert.Equal(0.25f, BackendFactory.GetBackendInstance().GetMusicVolume());
			Frames(120);
			Assert.Equal(chips.ToString("#,##0"), Text(Hud + "/Balance"));
			Assert.Equal("1", Text(Hud + "/Level"));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
