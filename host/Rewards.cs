using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// Level-ups and charms: the level-up managers on the PersistentDataManager prefab, the reward
	/// dialogs that LevelUpAssetManager names (on PersistentObjects' prefab), the HUD's luck charm
	/// buttons with their tooltip and bonus popups. The charm collection and its buttons are the
	/// store's (host/Store.cs).
	/// </summary>
	public static class Rewards
	{
		/// <summary>
		/// The watcher that starts a level-up and the sequence manager that queues its rewards;
		/// both are kept across scenes with the PersistentDataManager.
		/// </summary>
		public static void AddManagers(GameObject pdm)
		{
			pdm.AddComponent<LevelUpWatcher>();
			pdm.AddComponent<LevelUpSequenceManager>();
		}

		/// <summary>
		/// On PersistentObjects' prefab: LevelUpAssetManager with its dialogs, and the HUD's charm
		/// frames (upper in the lobby and table games, lower in the slots), each with a charm button.
		/// </summary>
		public static void AddToPersistentObjects(GameObject po, GameObject hud)
		{
			LevelUpAssetManager assets = Child<LevelUpAssetManager>(po, "LevelUp");
			Set(assets, "LevelUpShadePrefab", Engine.CreatePrefab("LevelUpShade"));
			Set(assets, "StartLevelUpPrefab", InitialDialog());
			Set(assets, "AwardChipsPrefab", ChipReward());
			Set(assets, "SocialBonusPrefab", SocialBonus());
			Set(assets, "SocialBonusLoginPrefab", SocialBonusLogin());
			Set(assets, "NewCharmPrefab", CharmAward("LevelUpNewCharm", "New Charm!"));
			Set(assets, "FirstCharmPrefab", CharmAward("LevelUpFirstCharm", "Your First Charm!"));
			Set(assets, "NewCharmUnlockedPrefab", NewCharmUnlocked());
			Set(assets, "NewGamePrefab", NewGame());

			GameObject tooltip = ToolTip();
			GameObject chipPopup = BonusPopup("ChipBonusPopup");
			GameObject expPopup = BonusPopup("ExpBonusPopup");
			GameObject frames = Child(hud, "CharmFrame");
			CharmFrameController frameController = frames.AddComponent<CharmFrameController>();
			GameObject upper = Child(frames, "UpperFrame");
			GameObject lower = Child(frames, "LowerFrame");
			CharmButton(upper, tooltip, chipPopup, expPopup);
			CharmButton(lower, tooltip, chipPopup, expPopup);
			lower.SetActive(false);
			Set(frameController, "UpperFrame", upper);
			Set(frameController, "LowerFrame", lower);
		}

		// ---- the level-up dialogs ----

		// a dialog prefab: the script, a title, and an animator that plays AnimateOut on dismiss
		static T Dialog<T>(string name, string title) where T : BaseLevelUpDialog
		{
			GameObject go = Engine.CreatePrefab(name);
			T dialog = go.AddComponent<T>();
			AnimatorController controller = Controller(0.5f, "Shown", "Out");
			controller.AddTransition("Shown", "Out", AnimatorCondition.Trigger("AnimateOut"));
			go.AddComponent<Animator>().runtimeAnimatorController = controller;
			Child<TextMeshPro>(go, "Title").text = title;
			return dialog;
		}

		// a button with its label, sending method to the dialog
		static GameObject DialogButton(Component dialog, string name, string label, string method)
		{
			GameObject button = Child(dialog.gameObject, name);
			Child<TextMeshPro>(button, "Label").text = label;
			Button(button, dialog.gameObject, method);
			return button;
		}

		static LevelUpInitialDialog InitialDialog()
		{
			LevelUpInitialDialog dialog = Dialog<LevelUpInitialDialog>("LevelUpInitialDialog", "LEVEL UP!");
			Set(dialog, "UpperText", Child<TextMeshPro>(dialog.gameObject, "UpperText"));
			Set(dialog, "LowerText", Child<TextMeshPro>(dialog.gameObject, "LowerText"));
			Set(dialog, "RewardButton", DialogButton(dialog, "RewardButton", "Collect", "DismissDialog"));
			Set(dialog, "LoginButton", DialogButton(dialog, "LoginButton", "Log In", "OnClickLogin"));
			DialogButton(dialog, "CloseButton", "X", "DismissDialog");
			return dialog;
		}

		static LevelUpChipReward ChipReward()
		{
			LevelUpChipReward dialog = Dialog<LevelUpChipReward>("LevelUpChipReward", "Bonus Chips!");
			Set(dialog, "chipText", Child<TextMeshPro>(dialog.gameObject, "Chips"));
			Set(dialog, "ChipSpawnPosition", Child(dialog.gameObject, "ChipSpawnPosition").transform);
			Set(dialog, "OKButtonObj", DialogButton(dialog, "OKButton", "Collect", "OnClick"));
			Set(dialog, "XButtonObj", DialogButton(dialog, "XButton", "X", "OnX"));
			return dialog;
		}

		static LevelUpSocialBonus SocialBonus()
		{
			LevelUpSocialBonus dialog = Dialog<LevelUpSocialBonus>("LevelUpSocialBonus", "Friend Bonus!");
			Set(dialog, "textField", Child<TextMeshPro>(dialog.gameObject, "Text"));
			List<tk2dSprite> friends = new List<tk2dSprite>();
			for (int i = 0; i < 3; i++)
			{
				friends.Add(Child<tk2dSprite>(dialog.gameObject, "Friend" + i));
			}
			Set(dialog, "FriendImages", friends);
			DialogButton(dialog, "OKButton", "OK", "DismissDialog");
			return dialog;
		}

		static LevelUpSocialBonusLogin SocialBonusLogin()
		{
			LevelUpSocialBonusLogin dialog = Dialog<LevelUpSocialBonusLogin>("LevelUpSocialBonusLogin", "Friend Bonus!");
			Set(dialog, "textField", Child<TextMeshPro>(dialog.gameObject, "Text"));
			DialogButton(dialog, "LoginButton", "Log In", "OnClick");
			DialogButton(dialog, "CloseButton", "X", "DismissDialog");
			return dialog;
		}

		// the charm's picture and name, and a frame (with its text) for each kind of bonus
		static T NewCharm<T>(string name, string title) where T : LevelUpNewCharm
		{
			T dialog = Dialog<T>(name, title);
			GameObject go = dialog.gameObject;
			Set(dialog, "charmImage", Child<tk2dSprite>(go, "CharmImage"));
			Set(dialog, "charmNameTMP", Child<TextMeshPro>(go, "CharmName"));
			GameObject chipFrame = Child(go, "ChipFrame");
			Child<TextMeshPro>(chipFrame, "Text");
			GameObject vipFrame = Child(go, "VIPFrame");
			Child<TextMeshPro>(vipFrame, "Text");
			Set(dialog, "chipFrame", chipFrame);
			Set(dialog, "vipFrame", vipFrame);
			return dialog;
		}

		static LevelUpNewCharmUnlocked NewCharmUnlocked()
		{
			LevelUpNewCharmUnlocked dialog = NewCharm<LevelUpNewCharmUnlocked>("LevelUpNewCharmUnlocked", "New Charm for Sale!");
			Set(dialog, "salePrice", Child<TextMeshPro>(dialog.gameObject, "SalePrice"));
			Set(dialog, "normalPrice", Child<TextMeshPro>(dialog.gameObject, "NormalPrice"));
			DialogButton(dialog, "BuyButton", "Buy", "PurchaseCharm");
			DialogButton(dialog, "CloseButton", "No Thanks", "DismissDialog");
			return dialog;
		}

		// a charm awarded: "Use It Now" activates it
		static LevelUpNewCharm CharmAward(string name, string title)
		{
			LevelUpNewCharm dialog = NewCharm<LevelUpNewCharm>(name, title);
			DialogButton(dialog, "UseButton", "Use It Now", "OnClick");
			return dialog;
		}

		static LevelUpNewGame NewGame()
		{
			LevelUpNewGame dialog = Dialog<LevelUpNewGame>("LevelUpNewGame", "New Game Unlocked!");
			GameObject go = dialog.gameObject;
			Set(dialog, "GameButtonSprite", Child<tk2dSprite>(go, "GameButton"));
			Set(dialog, "GameName", Child<TextMeshPro>(go, "GameName"));
			Set(dialog, "Descriptions", ListOf(Child<TextMeshPro>(go, "Description0"), Child<TextMeshPro>(go, "Description1")));
			// the loading screen it opens: GameLoadingScreen with its progress bar and close button
			GameObject loading = Engine.CreatePrefab("LevelUpGameLoadingScreen");
			loading.AddComponent<MeshRenderer>();
			Child<TextMeshPro>(loading, "Text").text = "Loading...";
			GameLoadingScreen screen = loading.AddComponent<GameLoadingScreen>();
			Child<tk2dUIProgressBar>(loading, "ProgressBar");
			GameObject close = Child(loading, "CloseButton");
			Button(close, loading, "OnCloseButtonClicked");
			close.SetActive(false);
			Set(screen, "CloseButton", close);
			Set(dialog, "LoadingScreen", loading);
			DialogButton(dialog, "PlayButton", "Play Now", "OnDownloadPressed");
			DialogButton(dialog, "CloseButton", "Later", "DismissDialog");
			return dialog;
		}

		// ---- the HUD's charm button, its tooltip and bonus popups ----

		static void CharmButton(GameObject frame, GameObject tooltip, GameObject chipPopup, GameObject expPopup)
		{
			GameObject go = Child(frame, "LuckCharmButton");
			LuckCharmButton button = go.AddComponent<LuckCharmButton>();
			Button(go, go, "Click");
			GameObject empty = Child(go, "EmptyFrame");
			Child<TextMeshPro>(empty, "Text").text = "Charm";
			GameObject equipped = Child(go, "EquippedFrame");
			GameObject charm = Child(equipped, "Charm");
			charm.AddComponent<tk2dSprite>();
			charm.AddComponent<MeshRenderer>();
			AnimatorController react = Controller(0.5f, "Idle", "Play");
			react.AddTransition("Idle", "Play", AnimatorCondition.Trigger("Play"));
			react.AddExitTransition("Play", "Idle");
			charm.AddComponent<Animator>().runtimeAnimatorController = react;
			Set(button, "EmptyFrame", empty);
			Set(button, "EquippedFrame", equipped);
			Set(button, "CharmSprite", charm.GetComponent<tk2dSprite>());
			Set(button, "DescriptionField", Prefabs.Text(equipped, "Name", ""));
			Set(button, "CountdownTimer", Child(equipped, "Countdown").AddComponent<TimeContainer>());
			Set(button, "GreyShader", Shader.Find("tk2d/GreyScale"));
			AnimatorController expire = Controller(1f, "Idle", "RunningOut", "Expired");
			expire.AddTransition("Idle", "RunningOut", AnimatorCondition.Trigger("CharmRunningOut"));
			expire.AddTransition("Any", "Expired", AnimatorCondition.Trigger("CharmExpired"));
			expire.AddExitTransition("Expired", "Idle");
			Animator expireAnimator = Child<Animator>(go, "ExpireWarning");
			expireAnimator.runtimeAnimatorController = expire;
			Set(button, "CharmExpireAnimator", expireAnimator);
			Set(button, "toolTipManagerPrefab", tooltip);
			Set(button, "ChipBonusTextPrefab", chipPopup);
			Set(button, "ExpBonusTextPrefab", expPopup);
			equipped.SetActive(false);
		}

		// "+N" over the charm for one play of its animation, then gone (CharmBonusAnimState)
		static GameObject BonusPopup(string name)
		{
			GameObject popup = Engine.CreatePrefab(name);
			popup.AddComponent<TextMeshPro>();
			CharmBonusPopupMediator mediator = popup.AddComponent<CharmBonusPopupMediator>();
			Set(mediator, "bonusIcon", Child(popup, "BonusIcon").transform);
			AnimatorController controller = Controller(1f, "Pop", "Done");
			controller.Layer(0).states[0].behaviours.Add(new CharmBonusAnimState());
			controller.AddExitTransition("Pop", "Done");
			popup.AddComponent<Animator>().runtimeAnimatorController = controller;
			return popup;
		}

		// CharmToolTipManager with its four tips; each offers the collection (OnChangeCharm)
		static GameObject ToolTip()
		{
			GameObject go = Engine.CreatePrefab("CharmToolTip");
			CharmToolTipManager manager = go.AddComponent<CharmToolTipManager>();

			GameObject two = Tip(go, "DoubleBonusToolTip");
			DoubleBonusToolTip doubleTip = two.AddComponent<DoubleBonusToolTip>();
			Set(doubleTip, "CharmNameText", Child<TextMeshPro>(two, "CharmName"));
			Set(doubleTip, "ChipBonusText", Child<TextMeshPro>(two, "ChipBonus"));
			Set(doubleTip, "VIPBonusText", Child<TextMeshPro>(two, "VIPBonus"));

			GameObject one = Tip(go, "SingleBonusToolTip");
			SingleBonusToolTip singleTip = one.AddComponent<SingleBonusToolTip>();
			Set(singleTip, "CharmNameText", Child<TextMeshPro>(one, "CharmName"));
			GameObject chip = Child(one, "Chip");
			GameObject vip = Child(one, "VIP");
			Set(singleTip, "Chip", chip);
			Set(singleTip, "ChipBonusText", Child<TextMeshPro>(chip, "Bonus"));
			Set(singleTip, "VIP", vip);
			Set(singleTip, "VIPBonusText", Child<TextMeshPro>(vip, "Bonus"));

			GameObject howTo = Tip(go, "HowToToolTip");
			Child<TextMeshPro>(howTo, "Text").text = "Charms boost your chips and VIP points for a while.";
			GameObject equip = Tip(go, "EquipCharmToolTip");
			Child<TextMeshPro>(equip, "Text").text = "Equip a charm!";

			Set(manager, "defaultToolTip", doubleTip);
			Set(manager, "singleBonusToolTip", singleTip);
			Set(manager, "howToToolTip", howTo);
			Set(manager, "equipCharmToolTip", equip);
			return go;
		}

		static GameObject Tip(GameObject manager, string name)
		{
			GameObject tip = Child(manager, name);
			GameObject change = Child(tip, "ChangeCharmButton");
			Child<TextMeshPro>(change, "Label").text = "Change Charm";
			Button(change, manager, "OnChangeCharm");
			tip.SetActive(false);
			return tip;
		}
	}
}
