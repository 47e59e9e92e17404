using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// The coin store and the account dialogs on PersistentObjects' prefab: the store dialog
	/// (IAPDialog, StoreSwitcher, one IAPStore a tab, StoreDialog with its purchase-failed message),
	/// the purchase button prefabs, RebuyManager, the profile, login, logout and settings dialogs
	/// (support, push toggle) and the HUD's store, profile and settings buttons.
	/// </summary>
	public static class StorePrefabs
	{
		public static GameObject PurchaseButton, CharmButton, VideoAdButton, CharmDescription;

		/// <summary>The store tabs: IAPDialog's indices 0 to 3 and the sc-stores names.</summary>
		static readonly string[] StoreNames = { "chips", "charms", "collection", "specialOffer" };
		static readonly string[] TabLabels = { "Coins", "Charms", "Collection", "Specials" };
		static readonly string[] TabMethods = { "OpenChipstore", "OpenCharmstore", "OpenCollection", "OpenSpecials" };

		public static void AddTo(GameObject po, GameObject hud)
		{
			PersistentObjects objects = po.GetComponent<PersistentObjects>();
			po.AddComponent<RebuyManager>();
			MakeButtons();
			GameObject iap = MakeStore(po);
			Set(objects, "iapDialog", iap.GetComponent<IAPDialog>());

			DialogInterface login = MakeLogin(po);
			DialogInterface profile = Dialog(po, "ProfileDialog", "Profile");
			DialogInterface logout = Dialog(po, "LogoutDialog", "Log out?", typeof(LogoutDialog));
			Set(logout, "profileDialog", profile);
			Set(logout, "loginDialog", login);
			Button(Label(logout.gameObject, "LogoutButton", "Log Out"), logout.gameObject, "Logout");
			GameObject image = Child(profile.gameObject, "ProfileImage");
			image.AddComponent<tk2dSprite>().SetSprite("profile_default");
			image.AddComponent<FacebookProfileImage>();
			GameObject name = Child(profile.gameObject, "ProfileName");
			name.AddComponent<FacebookProfileName>();
			Child<tk2dTextMesh>(name, "Name");
			GameObject facebook = Child(profile.gameObject, "FacebookButton");
			Set(facebook.AddComponent<ProfileFacebookLogin>(), "ButtonGraphic", Label(facebook, "Graphic", "Connect with Facebook"));
			Button(facebook, facebook, "OnClick");
			Opener(profile.gameObject, "LogoutButton", "Log Out", logout);
			Set(objects, "ProfileDialog", profile);

			DialogInterface settings = Dialog(po, "SettingsDialog", "Settings");
			GameObject push = Child(settings.gameObject, "PushToggle");
			PlayerprefsBoolToggle toggle = push.AddComponent<PlayerprefsBoolToggle>();
			Set(toggle, "PrefName", "servernotifications_enabled");
			Set(toggle, "OnObject", Label(push, "On", "Notifications: On"));
			Set(toggle, "OffObject", Label(push, "Off", "Notifications: Off"));
			Button(push, push, "OnToggle");
			GameObject support = Label(settings.gameObject, "SupportButton", "Contact Support");
			support.AddComponent<SupportController>().EmailAddress = SupportEmail;
			Button(support, support, "OnButtonPress_ContactSupport");
			Set(objects, "SettingsDialog", settings);

			// the HUD's buttons: the side store, the profile and the settings
			GameObject side = Label(hud, "SideStoreButton", "Store");
			tk2dUIItem sideItem = Button(side, iap, "OpenChipstore");
			sideItem.SendMessageOnDownMethodName = "Open";
			Opener(hud, "ProfileButton", "Profile", profile);
			Opener(hud, "SettingsButton", "Settings", settings);
		}

		public const string SupportEmail = "support@casino.local";

		// IAPDialog on an always-active object (its Awake joins the dialog's show and hide); the
		// dialog itself, hidden, holds the tabs and stores
		static GameObject MakeStore(GameObject po)
		{
			GameObject go = Child(po, "IAPDialog");
			IAPDialog iap = go.AddComponent<IAPDialog>();
			// the side button's Open (the "side_button" tag) reaches it here, before the store opens
			go.AddComponent<SideStoreButton>();
			GameObject dialog = Child(go, "StoreDialog");
			Set(iap, "dialogInterface", dialog.AddComponent<DialogInterface>());
			Set(iap, "storeDialog", dialog);
			Child<TextMeshPro>(dialog, "Title").text = "Store";
			Button(Label(dialog, "CloseButton", "Close"), go, "CloseStores");
			IAPStore[] stores = new IAPStore[StoreNames.Length];
			for (int i = 0; i < StoreNames.Length; i++)
			{
				Button(Label(dialog, TabLabels[i] + "Tab", TabLabels[i]), go, TabMethods[i]);
				GameObject tab = Child(dialog, StoreNames[i]);
				IAPStore store = tab.AddComponent<IAPStore>();
				Set(store, "StoreName", StoreNames[i]);
				Set(store, "PurchaseButtonPrefab", i == 1 || i == 2 ? CharmButton : PurchaseButton);
				Set(store, "StoreVideoAdButtonPrefab", VideoAdButton);
				Set(store, "CharmDescriptionPrefab", CharmDescription);
				Set(store, "PurchaseButtonContainer", Child(tab, "Buttons").transform);
				Set(store, "ScrollArea", Child<tk2dUIScrollableArea>(tab, "ScrollArea"));
				tab.SetActive(false);
				stores[i] = store;
			}
			StoreSwitcher switcher = go.AddComponent<StoreSwitcher>();
			Set(switcher, "m_stores", stores);
			Set(iap, "switcher", switcher);
			dialog.SetActive(false);

			// StoreDialog (and the Billing it makes) with the message that a purchase ended unpaid
			GameObject purchase = Child(go, "Purchase");
			GameObject failed = Child(purchase, "PurchaseFailed");
			MessageDialog message = failed.AddComponent<MessageDialog>();
			Set(message, "TitleContainer", Prefabs.Text(failed, "Title", "Purchase Not Completed"));
			Set(message, "MessageContainer", Prefabs.Text(failed, "Message", "No payment was taken and nothing was bought."));
			GameObject ok = Child(failed, "OKButton");
			Button(ok, failed, "Accept");
			Set(message, "ButtonLabelContainer", Prefabs.Text(ok, "Label", "OK"));
			failed.SetActive(false);
			Set(purchase.AddComponent<StoreDialog>(), "m_purchaseFailedDialog", message);
			return go;
		}

		// the store's buttons: a SKU's purchase button, the charm button, the video-ad offer and the
		// charm description that a selected charm shows
		static void MakeButtons()
		{
			PurchaseButton = PurchaseButtonPrefab("PurchaseButton");
			CharmButton = PurchaseButtonPrefab("CharmButton");
			CharmPurchaseButton charm = CharmButton.AddComponent<CharmPurchaseButton>();
			Set(charm, "BuyButton", CharmButton.transform.Find("BuyButton").gameObject);
			GameObject use = Label(CharmButton, "UseButton", "Use");
			Button(use, CharmButton, "PurchaseButtonPressed");
			Set(charm, "UseButton", use);
			Set(charm, "CharmIcon", Child<tk2dSprite>(CharmButton, "CharmIcon"));
			CharmButton.transform.Find("CharmIcon").gameObject.AddComponent<MeshRenderer>();
			Set(charm, "TitleText", Prefabs.Text(CharmButton, "CharmTitle", ""));
			Set(charm, "ActiveStateObjects", Label(CharmButton, "Active", "Active"));
			Set(charm, "RechargingStateObjects", Label(CharmButton, "Recharging", "Recharging"));
			Set(charm, "LockedStateObjects", Label(CharmButton, "Locked", "Locked"));
			Fill(charm);

			VideoAdButton = Engine.CreatePrefab("VideoAdButton");
			VideoAdButton.AddComponent<StoreVideoAdButton>();
			Child<TextMeshPro>(VideoAdButton, "Label").text = "Watch a video";
			Button(VideoAdButton, VideoAdButton, "Watch");

			CharmDescription = Engine.CreatePrefab("CharmDescription");
			CharmDescription.AddComponent<Animator>().runtimeAnimatorController = Controller(0.25f, "Hidden", "Shown");
			Fill(CharmDescription.AddComponent<CharmDescriptionController>());
		}

		// title, description (or the boosted one with the struck-through chips), the price with the
		// struck non-sale price, the stickers; a tap selects, the price button buys (or activates)
		static GameObject PurchaseButtonPrefab(string prefabName)
		{
			GameObject go = Engine.CreatePrefab(prefabName);
			PurchaseButton button = go.AddComponent<PurchaseButton>();
			Button(go, go, "Select");
			Set(button, "titleContainer", Prefabs.Text(go, "Title", ""));
			Set(button, "descriptionContainer", Prefabs.Text(go, "Description", ""));
			Set(button, "altDescriptionContainer", Prefabs.Text(go, "BoostedDescription", ""));
			Set(button, "struckThroughDescription", Prefabs.Text(go, "StruckDescription", ""));
			Set(button, "image", Child<tk2dSprite>(go, "Image"));
			GameObject buy = Child(go, "BuyButton");
			Button(buy, go, "PurchaseButtonPressed");
			Set(button, "priceContainer", Prefabs.Text(buy, "Price", ""));
			Set(button, "nonSaleGraphic", Child(buy, "NonSaleGraphic"));
			GameObject nonSale = Child(buy, "WasPrice");
			Set(button, "nonSalePriceContainer", Prefabs.Text(nonSale, "Price", ""));
			Set(button, "burstUpsaleSticker", Sticker(go, button, "BurstSticker", "burstStickerLine1", "burstStickerLine2"));
			Set(button, "flagUpsaleSticker", Sticker(go, button, "FlagSticker", "flagStickerLine1", "flagStickerLine2"));
			Set(button, "bannerTopSticker", Sticker(go, button, "BannerTop", "bannerTopLine1", null));
			Set(button, "bannerBottomSticker", Sticker(go, button, "BannerBottom", "bannerBottomLine1", null));
			Set(button, "stickerTopSticker", Sticker(go, button, "StickerTop", "stickerTopLine1", "stickerTopLine2"));
			Set(button, "stickerBottomSticker", Sticker(go, button, "StickerBottom", "stickerBottomLine1", "stickerBottomLine2"));
			Fill(button);
			return go;
		}

		// a hidden sticker with its one or two lines (TextContainers or TextMesh Pro texts, as the
		// button's fields are typed)
		static GameObject Sticker(GameObject parent, PurchaseButton button, string name, string line1, string line2)
		{
			GameObject sticker = Child(parent, name);
			foreach (string line in new[] { line1, line2 })
			{
				if (line == null)
				{
					continue;
				}
				GameObject text = Child(sticker, line.EndsWith("1") ? "Line1" : "Line2");
				TextMeshPro tmp = text.AddComponent<TextMeshPro>();
				bool container = line.StartsWith("burst") || line.StartsWith("flag");
				Set(button, line, container ? (object)text.AddComponent<TextContainer>() : tmp);
			}
			sticker.SetActive(false);
			return sticker;
		}

		// the guest/Facebook choice shown after a logout
		static DialogInterface MakeLogin(GameObject po)
		{
			DialogInterface login = Dialog(po, "LoginDialog", "Log In", typeof(LoginDialog));
			GameObject guest = Child(login.gameObject, "GuestText");
			tk2dTextMesh guestText = guest.AddComponent<tk2dTextMesh>();
			guestText.text = "Play as Guest";
			tk2dUIItem item = Button(guest, login.gameObject, "DefaultLogin");
			item.SendMessageOnDownMethodName = "OnGuestTextDown";
			item.SendMessageOnUpMethodName = "OnGuestTextUp";
			Set(login, "_GuestText", guestText);
			Button(Label(login.gameObject, "FacebookButton", "Log in with Facebook"), login.gameObject, "FacebookLoginSelected");
			((LoginDialog)login).loggingInIndicator = Label(login.gameObject, "LoggingIn", "Logging in...");
			return login;
		}

		// a hidden dialog (DialogInterface or the given subclass) with its title and close button
		static DialogInterface Dialog(GameObject parent, string name, string title, System.Type type = null)
		{
			GameObject go = Child(parent, name);
			DialogInterface dialog = (DialogInterface)go.AddComponent(type ?? typeof(DialogInterface));
			Child<TextMeshPro>(go, "Title").text = title;
			Button(Label(go, "CloseButton", "Close"), go, "Hide");
			go.SetActive(false);
			return dialog;
		}

		// a button opening dialog (OpenDialog, so that the tap reaches a hidden dialog)
		static void Opener(GameObject parent, string name, string label, DialogInterface dialog)
		{
			GameObject go = Label(parent, name, label);
			go.AddComponent<OpenDialog>().dialog = dialog;
			Button(go, go, "Open");
		}
	}

	public static partial class Scenes
	{
		/// <summary>A slot HUD's get-coins button (GetCoinsHUDButton: the chip store).</summary>
		public static void GetCoinsButton(GameObject parent)
		{
			GameObject go = Child(parent, "GetCoinsButton");
			go.AddComponent<GetCoinsHUDButton>();
			Child<TextMeshPro>(go, "Label").text = "Get Coins";
			Button(go, go, "OnClicked");
		}

		/// <summary>
		/// The video poker rate-us screen's content (RateUsView): five stars, submit, rate now,
		/// later, the hidden "don't ask me again" button and the feedback dialog with the support
		/// link.
		/// </summary>
		public static void RateUsViewOn(GameObject screen)
		{
			RateUsView view = screen.AddComponent<RateUsView>();
			GameObject stars = Child(screen, "Stars");
			GameObject[] lit = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				int star = i + 1;
				GameObject go = Child(stars, "Star" + star);
				RateButton(go, () => RateUsController.Instance.OnButtonClick_RateStar(star));
				lit[i] = Child(go, "Lit");
				Child<TextMeshProUGUI>(lit[i], "Text").text = "*";
				lit[i].SetActive(false);
			}
			Set(view, "m_litStars", lit);
			RateButton(Child(screen, "SubmitButton"), () => RateUsController.Instance.OnButtonClick_Submit(), "SUBMIT");
			RateButton(Child(screen, "RateNowButton"), () => RateUsController.Instance.OnButtonClick_Yes(), "RATE 5 STARS");
			RateButton(Child(screen, "LaterButton"), () => RateUsController.Instance.OnButtonClick_Close(), "LATER");
			GameObject dontAsk = RateButton(Child(screen, "DontAskButton"), () => RateUsController.Instance.OnButton_DontShowAgain(), "DON'T ASK AGAIN");
			dontAsk.SetActive(false);
			Set(view, "m_dontAskMeButton", dontAsk);
			GameObject feedback = Child(screen, "Feedback");
			Child<TextMeshProUGUI>(feedback, "Text").text = "Tell us how we can do better";
			SupportController support = feedback.AddComponent<SupportController>();
			support.EmailAddress = StorePrefabs.SupportEmail;
			RateButton(Child(feedback, "SendButton"), support.OnButtonPress_ContactSupport, "SEND FEEDBACK");
			feedback.SetActive(false);
			Set(view, "m_feedbackDialog", feedback);
		}

		/// <summary>
		/// The video poker more-games screen's list (MoreGamesController): the bundled data, the
		/// list and the item template (MoreGamesView) that each game is copied from.
		/// </summary>
		public static void MoreGamesOn(GameObject screen)
		{
			MoreGamesController controller = screen.AddComponent<MoreGamesController>();
			controller.moreGamesData = new TextAsset(MoreGamesBundled);
			controller.MoreGamesListScroll = Child<ScrollRect>(screen, "Scroll");
			GameObject list = Child(controller.MoreGamesListScroll.gameObject, "List");
			controller.MoreGamesListContent = list.AddComponent<RectTransform>();
			GameObject item = Engine.CreatePrefab("Template");
			RectTransform rect = item.AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(400f, 200f);
			controller.MoreGamesContentObject = rect;
			MoreGamesView view = item.AddComponent<MoreGamesView>();
			Set(view, "m_gameName", Child<Text>(item, "Name"));
			Set(view, "m_icon", Child<Image>(item, "Icon"));
			Button(item, item, "OnClick");
		}

		// the more-games data that ships with the game; config/sc-more-games replaces it when newer
		const string MoreGamesBundled = "{\"Version\":1,\"MoreGamesList\":[{\"game_ico_url\":\"icon_solitaire\",\"game_ico_from_res\":\"true\",\"game_name\":\"Solitaire\",\"game_url_market\":\"https://play.google.com/store/apps/details?id=com.wildtangent.solitaire\",\"game_url_market_utm_source\":\"casino\",\"game_url_market_utm_medium\":\"moregames\",\"game_url_appstore\":\"\"}]}";

		static GameObject RateButton(GameObject go, UnityEngine.Events.UnityAction action, string label = null)
		{
			go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(action);
			if (label != null)
			{
				Child<TextMeshProUGUI>(go, "Label").text = label;
			}
			return go;
		}
	}
}
