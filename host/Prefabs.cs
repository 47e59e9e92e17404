using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// The prefabs that the start path's scenes and components name, and the asset bundles that
	/// config/sc-bundles names. Made anew at each boot (Engine.Reset clears the world).
	/// </summary>
	public static class Prefabs
	{
		public static GameObject PersistentDataManager, PersistentObjects, LobbyCamera, BigSpin, FTUEIntro;
		public static GameObject SceneLoadingScreen, ChipIcon, ExpIcon;
		public static GameObject SlotButton, SceneButton, SpecialButton, AwardButton, BlankButton;
		public static GameObject NetworkErrorDialog, VersionUpdateDialog, LobbyPage;

		/// <summary>The icons that sc-lobby names, in the lobby bundle's sprite collection.</summary>
		public static readonly string[] LobbyIcons = { "thumb_blackjack", "thumb_supersevens", "thumb_classicslot", "thumb_videopoker", "thumb_freechips", "thumb_tablegames", "thumb_back", "thumb_slots_coming_00" };

		public static void Make()
		{
			MakeDialogs();
			MakePersistentDataManager();
			MakePersistentObjects();
			MakeStartPrefabs();
			MakeLobbyButtons();
			MakeBundles();
		}

		// ---- the persistent managers (PersistentDataManager's prefab) ----

		static void MakePersistentDataManager()
		{
			GameObject pdm = Engine.CreatePrefab("PersistentDataManager");
			pdm.AddComponent<PersistentDataManager>();
			pdm.AddComponent<LoginManager>();
			Set(pdm.AddComponent<SecureConfigHelper>(), "WTID", "casino");
			pdm.AddComponent<LevelRewardManager>();
			pdm.AddComponent<SKUManager>();
			pdm.AddComponent<CharmManager>();
			pdm.AddComponent<BoostManager>();
			// level-ups: the watcher and the reward sequence (host/Rewards.cs)
			Rewards.AddManagers(pdm);
			pdm.AddComponent<GameData>();
			Set(pdm.AddComponent<RateUsController>(), "rateUsData", new TextAsset(RateUsDefaults));
			DialogFactory factory = pdm.AddComponent<DialogFactory>();
			SetDialogs(factory);
			PersistentDataManager = pdm;
		}

		// RateUsController's own defaults, used until sc-rate-us arrives
		const string RateUsDefaults = "{\"rateUsPeriodDays\":3,\"rateUsPeriodLaunchers\":5,\"waitInGameMinutesInSeconds\":300,\"waitForEventsCount\":3,\"waitingForEvents\":[\"WIN\",\"PAUSE\"],\"neverAgainPeriod\":30,\"gameUrl\":\"https://play.google.com/store/apps/details?id=com.wildtangent.wildtangentcasino\"}";

		// ---- dialogs (DialogFactory's prefabs) ----

		static void MakeDialogs()
		{
			NetworkErrorDialog = MessageDialogPrefab("DLG_NETWORK_ERROR", "Network Error", "Please check your connection and try again.", "OK");
			GameObject version = Engine.CreatePrefab("DLG_NEW_VERSION");
			VersionUpdateDialog dialog = version.AddComponent<VersionUpdateDialog>();
			Fill(dialog);
			Child<TextMeshPro>(version, "Title").text = "New Version";
			Child<TextMeshPro>(version, "Message").text = "A new version of the game is available.";
			Button(Child(version, "UpdateButton"), version, "UpdateNow");
			Button(Child(version, "CloseButton"), version, "Close");
			VersionUpdateDialog = version;
		}

		static GameObject MessageDialogPrefab(string name, string title, string message, string buttonLabel)
		{
			GameObject go = Engine.CreatePrefab(name);
			MessageDialogOn(go, title, message, buttonLabel, go, "Accept");
			return go;
		}

		// a MessageDialog with its texts and one button sending method to target
		static MessageDialog MessageDialogOn(GameObject go, string title, string message, string buttonLabel, GameObject target, string method)
		{
			MessageDialog dialog = go.AddComponent<MessageDialog>();
			Set(dialog, "TitleContainer", Text(go, "Title", title));
			Set(dialog, "MessageContainer", Text(go, "Message", message));
			GameObject button = Child(go, "OKButton");
			Button(button, target, method);
			Set(dialog, "ButtonLabelContainer", Text(button, "Label", buttonLabel));
			Fill(dialog);
			return dialog;
		}

		/// <summary>A child showing text through the game's TextContainer.</summary>
		public static TextContainer Text(GameObject parent, string name, string text)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<TextMeshPro>().text = text;
			return go.AddComponent<TextContainer>();
		}

		/// <summary>DialogFactory's dialog prefabs, one per DialogType.</summary>
		static void SetDialogs(DialogFactory factory)
		{
			Set(factory, "m_dialogPrefabs", new[] { NetworkErrorDialog, VersionUpdateDialog });
		}

		// ---- PersistentObjects' prefab: the HUD, the flying chip and XP icons, the loading screen ----

		static void MakePersistentObjects()
		{
			SceneLoadingScreen = Engine.CreatePrefab("SceneLoadingScreen");
			SceneLoadingScreen.AddComponent<LoadingScreen>();
			Child<TextMeshPro>(SceneLoadingScreen, "Text").text = "Loading...";
			ChipIcon = FlyingIcon("ChipIcon");
			ExpIcon = FlyingIcon("ExpIcon");

			GameObject po = Engine.CreatePrefab("PersistentObjects");
			PersistentObjects objects = po.AddComponent<PersistentObjects>();
			po.AddComponent<VideoAdManager>();
			GameObject hud = Child(po, "HudOverlay");
			PlayerDataController player = hud.AddComponent<PlayerDataController>();
			GameObject balance = Child(hud, "Balance");
			UpdateProTextMeshWithBalance balanceText = balance.AddComponent<UpdateProTextMeshWithBalance>();
			balanceText.PlayerInfo = player;
			Set(balanceText, "increaseBankroll", new AudioClip { name = "increase_bankroll", length = 1f });
			Animator balanceAnimator = balance.AddComponent<Animator>();
			AnimatorController balanceController = Controller(0.5f, "Idle", "Play");
			balanceController.AddTransition("Any", "Play", AnimatorCondition.Trigger("play"));
			balanceController.AddExitTransition("Play", "Idle");
			balanceAnimator.runtimeAnimatorController = balanceController;
			GameObject level = Text(hud, "Level", "1").gameObject;
			level.AddComponent<LevelDisplayMediator>();
			GameObject home = Child(hud, "LobbyButton");
			LobbyButton lobbyButton = home.AddComponent<LobbyButton>();
			Button(home, home, "Confirm");
			// asked before leaving a game with a bet in play: Leave goes to the lobby, Stay hides it
			GameObject confirm = Child(home, "ConfirmDialog");
			MessageDialog confirmDialog = MessageDialogOn(confirm, "Leave Game?", "Your bet is still in play. Leave anyway?", "Leave", home, "OpenLobby");
			Button(Child(confirm, "StayButton"), confirm, "Hide");
			confirm.SetActive(false);
			Set(lobbyButton, "confirmDialog", confirmDialog);
			// the home button is hidden in the lobby
			Set(hud.AddComponent<LobbyDisabler>(), "Target", home);

			Set(objects, "HudOverlay", hud);
			Set(objects, "SceneLoadingScreenPrefab", SceneLoadingScreen);
			Set(objects, "ChipPrefab", ChipIcon);
			Set(objects, "ExpPrefab", ExpIcon);
			Set(objects, "ChipControlPoints", ListOf(Child(po, "ChipControlPoint").transform, balance.transform));
			Set(objects, "ExpControlPoints", ListOf(Child(po, "ExpControlPoint").transform, level.transform));
			Set(objects, "BalanceAnimator", balanceAnimator);
			Set(objects, "BuyBigSpinPrefab", BigSpinPrefab.BuyBigSpinDialog());
			// the level-up dialogs and the HUD's charm buttons (host/Rewards.cs)
			Rewards.AddToPersistentObjects(po, hud);
			// the coin store, the account dialogs, RebuyManager and their HUD buttons (host/Store.cs)
			StorePrefabs.AddTo(po, hud);
			// the settings (hamburger) button sits lower in the games than in the lobby
			Set(hud.transform.Find("SettingsButton").gameObject.AddComponent<HamburgerButtonAdjuster>(), "SlotHeight", -1f);
			PersistentObjects = po;
		}

		// flies along its path, then plays its outro and removes itself (DestroyOnFinish)
		static GameObject FlyingIcon(string name)
		{
			GameObject icon = Engine.CreatePrefab(name);
			AnimatorController controller = Controller(60f, "Fly");
			controller.AddState("Outro", 0.5f, new DestroyOnFinish());
			controller.AddTransition("Fly", "Outro", AnimatorCondition.Trigger("StartOutro"));
			icon.AddComponent<Animator>().runtimeAnimatorController = controller;
			icon.AddComponent<tk2dSprite>();
			return icon;
		}

		// ---- the prefabs that the start's scenes create ----

		static void MakeStartPrefabs()
		{
			LobbyCamera = Engine.CreatePrefab("LobbyCamera");
			LobbyCamera.tag = "MainCamera";
			LobbyCamera.AddComponent<Camera>();
			LobbyCamera.AddComponent<LobbyCameraManager>();

			// the big spin, its watchers and the buy-spin offer (host/BigSpin.cs)
			BigSpin = BigSpinPrefab.Make();

			FTUEIntro = Engine.CreatePrefab("FTUEIntro");
			FTUEChipAwardMediator intro = FTUEIntro.AddComponent<FTUEChipAwardMediator>();
			AnimatorController fade = Controller(0.5f, "Idle", "FadeOut");
			fade.AddTransition("Idle", "FadeOut", AnimatorCondition.Trigger("FadeOut"));
			FTUEIntro.AddComponent<Animator>().runtimeAnimatorController = fade;
			Set(intro, "StartingChipAwardText", Child<TextMeshPro>(FTUEIntro, "StartingChipAward"));
			Set(intro, "ChipSpawnLocation", Child(FTUEIntro, "ChipSpawnLocation").transform);
			Set(intro, "persistentObjectsPrefab", PersistentObjects);
			GameObject popup = Child(FTUEIntro, "WelcomePopup");
			Child<TextMeshPro>(popup, "Title").text = "Welcome! Here are your free chips";
			GameObject letsPlay = Child(popup, "LetsPlayButton");
			Button(letsPlay, FTUEIntro, "OnLetsPlayClicked");
			Child<TextMeshPro>(letsPlay, "Label").text = "Let's Play";
			Set(intro, "PopUpGOs", new[] { popup });
			Set(intro, "InputBlocker", Child<BoxCollider>(FTUEIntro, "InputBlocker"));
		}

		// ---- the lobby's buttons, one prefab per button type ----

		static void MakeLobbyButtons()
		{
			SlotButton = GridButton<LoadSlotButton>("SlotButton");
			SlotButton.AddComponent<MeshRenderer>();
			LoadSlotButton slot = SlotButton.GetComponent<LoadSlotButton>();
			Set(slot, "LockedSprite", Locked(SlotButton, slot));
			Set(slot, "NormalShader", Shader.Find("tk2d/BlendVertexColor"));
			Set(slot, "GreyShader", Shader.Find("tk2d/GreyScale"));
			// hidden until a tap starts the download (LoadSlotButton.ShowProgressBar)
			tk2dClippedSprite progressBar = Child<tk2dClippedSprite>(SlotButton, "progressBar");
			progressBar.gameObject.SetActive(false);
			Set(slot, "progressBar", progressBar);
			Set(slot, "ComingSoonOverlay", HiddenLabel<TextMeshPro>(SlotButton, "ComingSoonOverlay", "Coming Soon"));
			Set(slot, "disabledSprite", HiddenLabel<TextMeshPro>(SlotButton, "disabledSprite", "Tap to download"));
			SlotDownloadMinMaxBetMediator minMaxBet = Child<SlotDownloadMinMaxBetMediator>(SlotButton, "minMaxBet");
			Fill(minMaxBet);
			Set(slot, "minMaxBet", minMaxBet);
			Set(slot, "FeaturedBanner", HiddenLabel<TextMeshPro>(SlotButton, "FeaturedBanner", "Featured"));
			Set(slot, "goLeftNew", HiddenLabel<TextMeshPro>(SlotButton, "goLeftNew", "New"));
			Set(slot, "goRightNew", HiddenLabel<TextMeshPro>(SlotButton, "goRightNew", "New"));
			Set(slot, "goTopNew", HiddenLabel<TextMeshPro>(SlotButton, "goTopNew", "New"));
			Fill(slot);

			SceneButton = GridButton<SceneLobbyButton>("SceneButton");
			SceneLobbyButton scene = SceneButton.GetComponent<SceneLobbyButton>();
			Set(scene, "LockedSprite", Locked(SceneButton, scene));
			Set(scene, "FeaturedBanner", HiddenLabel<TextMeshPro>(SceneButton, "FeaturedBanner", "Featured"));
			Set(scene, "goLeftNew", HiddenLabel<TextMeshPro>(SceneButton, "goLeftNew", "New"));
			Set(scene, "goRightNew", HiddenLabel<TextMeshPro>(SceneButton, "goRightNew", "New"));
			Fill(scene);

			SpecialButton = GridButton<SpecialLobbyButton>("SpecialButton");

			AwardButton = GridButton<AwardButton>("AwardButton");
			AwardButton award = AwardButton.GetComponent<AwardButton>();
			Set(award, "m_CountdownText", Child<tk2dTextMesh>(AwardButton, "Countdown"));
			Set(award, "m_CollectButton", HiddenLabel<TextMeshPro>(AwardButton, "Collect", "Collect"));
			Set(award, "m_FreeChipSound", new AudioClip { name = "free_chips", length = 1f });
			Set(award, "m_FreeChipsReadySound", new AudioClip { name = "free_chips_ready", length = 1f });
			Set(award, "readySprite", "award_ready");
			Set(award, "notReadySprite", "award_wait");
			// no OfferVideoDialogPrefab: no video ad is ever offered, the chips are granted at once
			Fill(award, "OfferVideoDialogPrefab");

			// DragPage's page: the lobby puts two buttons on each
			LobbyPage = Engine.CreatePrefab("Page");

			BlankButton = Engine.CreatePrefab("BlankButton");
			BlankButton.AddComponent<tk2dSprite>().SetSprite("thumb_blank");
		}

		// a lobby grid button: its sprite, the script, and a touch item sending OnDown/OnUp to it
		static GameObject GridButton<T>(string name) where T : LobbyGridButton
		{
			GameObject go = Engine.CreatePrefab(name);
			go.AddComponent<tk2dSprite>();
			go.AddComponent<T>();
			tk2dUIItem item = go.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = go;
			item.SendMessageOnDownMethodName = "OnDown";
			item.SendMessageOnUpMethodName = "OnUp";
			return go;
		}

		// the lock overlay with the unlock level's text; hidden until the button locks
		static GameObject Locked(GameObject button, Component script)
		{
			GameObject locked = Child(button, "LockedSprite");
			Set(script, "LockedLevel", Text(locked, "LockedLevel", ""));
			locked.SetActive(false);
			return locked;
		}

		// ---- asset bundles (config/sc-bundles.json names them by file) ----

		static void MakeBundles()
		{
			GameObject buttons = Engine.CreatePrefab("LobbyButtons");
			tk2dSpriteCollectionData sprites = buttons.AddComponent<tk2dSpriteCollectionData>();
			List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>();
			foreach (string icon in LobbyIcons)
			{
				defs.Add(new tk2dSpriteDefinition { name = icon });
			}
			sprites.spriteDefinitions = defs.ToArray();
			AssetBundle.Register("lobby", buttons);
			// the games' bundles: their scenes are the host's; the slot and video poker issues add
			// the assets they load
			foreach (string game in new[] { "supersevens", "classicslot", "videopoker" })
			{
				AssetBundle.Register(game + "_scene");
				AssetBundle.Register(game + "_assets");
			}
		}
	}
}
