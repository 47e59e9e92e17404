/*
 * Builds the video poker scene in code. BuildVideoPoker reads the shipped rules JSON once and
 * gives it both to RulesDataController as a TextAsset and to VPVariantNames for the list of rule
 * names. It then adds the game's controllers and hands the main controller and the hi-lo
 * controller one shared set of helper controllers. BuildVideoPokerUI and BuildHiLoUI create the UI
 * objects and wire them into UIController and UIControllerWithNewHud. VPButton, VPScreen, VPTexts
 * and VPCardPrefab make the repeated pieces, and SpriteLabel mirrors an Image's sprite name into
 * text every frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The video poker scene: the game (VideoPokerController and the rules, deck, combo, card and
	/// animation controllers it joins), the hi-lo double-up (HiLoModeController on the same
	/// controllers) and the UI that UIController and UIControllerWithNewHud drive.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The same rules string feeds the controller and the name list, so rule buttons and logos
		/// line up with the variants the rules controller loads.
		/// </summary>
		static partial void BuildVideoPoker()
		{
			string rules = VideoPokerRules();
			GameObject root = Child(null, "VideoPoker");
			// the game's music starts with the scene
			root.AddComponent<PlayMusic>();
			InitPersistentObjects init = root.AddComponent<InitPersistentObjects>();
			Set(init, "persistentDataManagerPrefab", Prefabs.PersistentDataManager);
			Set(init, "persistentObjectsPrefab", Prefabs.PersistentObjects);

			GameObject ui = Child(root, "UI");
			ui.AddComponent<DeviceChange>();
			UIController uic = ui.AddComponent<UIController>();
			UIControllerWithNewHud hud = ui.AddComponent<UIControllerWithNewHud>();

			GameObject game = Child(root, "Game");
			VideoPokerController vp = game.AddComponent<VideoPokerController>();
			RulesDataController rulesData = game.AddComponent<RulesDataController>();
			rulesData.RulesPayoutData = new TextAsset(rules);
			DeckController deck = game.AddComponent<DeckController>();
			CardComboController combos = game.AddComponent<CardComboController>();
			CardAnimationController animation = game.AddComponent<CardAnimationController>();
			game.AddComponent<VideoPokerSoundController>();
			// The hi-lo controller hangs from the root, not from Game, yet receives the same
			// helpers below.
			HiLoModeController hiLo = Child<HiLoModeController>(root, "HiLo");

			// the cards: five copies of the card prefab in the card row
			GameObject cards = Child(ui, "Cards");
			// The card view controller lives on Game, while the cards it places hang under the
			// UI's Cards object.
			CardViewController cardViews = game.AddComponent<CardViewController>();
			cardViews.CardRoot = cards.transform;
			cardViews.Card3DPrefab = VPCardPrefab();
			cardViews.CardStepPosition = new Vector2(160f, 0f);
			// Two separate calls build two separate lists carrying the same sprite names.
			cardViews.cardSprites = VPCardSprites();
			cardViews.goldCardSprites = VPCardSprites();
			cardViews.canvasTransform = ui.transform;

			// The array compiles only because HiLoModeController is a VideoPokerController. The
			// loop hands both controllers the very same helper instances, so they share one deck,
			// one set of rules and one set of card views.
			foreach (VideoPokerController controller in new[] { vp, hiLo })
			{
				controller.UIController = uic;
				controller.CardViewController = cardViews;
				controller.DeckController = deck;
				controller.RulesDataController = rulesData;
				controller.CardAnimationController = animation;
				controller.CardComboController = combos;
			}
			vp.HiLoController = hiLo;

			BuildVideoPokerUI(ui, uic, hud, cards, VPVariantNames(rules));
		}

		/// <summary>
		/// Builds each UI region under ui in turn and assigns it into the UIController or HUD field
		/// that drives it.
		/// </summary>
		static void BuildVideoPokerUI(GameObject ui, UIController uic, UIControllerWithNewHud hud, GameObject cards, List<string> variants)
		{
			hud.Splashes = new[] { Child<Image>(ui, "Splash"), Child<Image>(ui, "SplashPortrait") };

			// the current rule's logo: its sprite is named after the rule
			Image logo = Child<Image>(Child(ui, "RuleLogo"), "Logo");
			logo.gameObject.AddComponent<SpriteLabel>();
			List<UIController.SpriteReferenceByName> logos = new List<UIController.SpriteReferenceByName>();
			foreach (string name in variants)
			{
				// Each logo sprite takes its variant's name, so the rule at index i and its logo
				// share a name, which the logo's SpriteLabel then shows.
				logos.Add(new UIController.SpriteReferenceByName { name = name, image = new Sprite { name = name } });
			}
			Set(uic, "CurrentRuleImage", logo);
			Set(uic, "CurrentRuleImages", logos.ToArray());
			Set(uic, "GameModeLogo", Child(ui, "GameModeLogo").AddComponent<RectTransform>());

			// the pay table: one row per hand, its payout per bet step; the column of the bet is lit
			GameObject table = Child(ui, "PayTable");
			Set(uic, "CombosGridLayout", table.AddComponent<GridLayoutGroup>());
			GameObject row = Child(table, "Row");
			// A single template row is built, with five payout texts for Bet1 to Bet5.
			LabelComboView rowView = row.AddComponent<LabelComboView>();
			Set(rowView, "comboNameText", Child<TextMeshProUGUI>(row, "Name"));
			Set(rowView, "payoutTexts", VPTexts(row, "Bet1", "Bet2", "Bet3", "Bet4", "Bet5"));
			Set(uic, "LabelComboRef", new[] { rowView });
			GameObject columns = Child(ui, "BetColumns");
			RectTransform[] column = new RectTransform[5];
			// One column per bet step, Bet1 to Bet5 at indices 0 to 4, all hidden at the start.
			for (int i = 0; i < 5; i++)
			{
				column[i] = Child(columns, "BetColumn" + (i + 1)).AddComponent<RectTransform>();
				column[i].gameObject.SetActive(false);
			}
			Set(uic, "ImageCurrentBetMultiplier", column);

			Set(uic, "CardsRoot3D", cards.transform);

			// the winning hand: one text per rule, the last for the hi-lo's messages; then the top-two line
			GameObject winning = Child(ui, "WinningHand");
			TextMeshProUGUI[] hands = new TextMeshProUGUI[6];
			// i = 0 to 4 give Hand1 to Hand5, and i = 5 gives Extra.
			for (int i = 0; i < 6; i++)
			{
				hands[i] = Child<TextMeshProUGUI>(winning, i < 5 ? "Hand" + (i + 1) : "Extra");
			}
			Child<TextMeshProUGUI>(Child(winning, "Top2"), "Text");
			Set(uic, "WinningHandGameObject", winning);
			Set(uic, "WinningHandText", hands);

			// the top bar: balance, the menu button, back to the rules
			GameObject bar = Child(ui, "TopBar");
			Set(hud, "_currentBalanceLabel_TMPro", Child<TextMeshProUGUI>(Child(bar, "Balance"), "Text"));
			// Both this button and the drop-down's Close call HUD_ShowHideDropDown, so the same
			// handler opens and closes the menu.
			hud._dropDownButtonInGame = VPButton(bar, "MenuButton", "MENU", hud.HUD_ShowHideDropDown).gameObject;
			Set(uic, "ButtonBack", VPButton(bar, "BackButton", "BACK", uic.ShowChooseRulePanelExtended));

			GameObject menu = Child(ui, "MainMenu");
			menu.AddComponent<CanvasGroup>();
			hud._mainMenuCanvas = menu.AddComponent<RectTransform>();
			VPButton(menu, "HowToPlayButton", "HOW TO PLAY", hud.HUD_HowToPlayButton);
			VPButton(menu, "SettingsButton", "SETTINGS", hud.HUD_SettingsButton);
			VPButton(menu, "MoreGamesButton", "MORE GAMES", hud.HUD_MoreGamesButton);
			VPButton(menu, "RateUsButton", "RATE US", hud.HUD_RateUsButton);

			GameObject dropDown = Child(ui, "DropDown");
			hud._dropDownMenu = dropDown.AddComponent<RectTransform>();
			VPButton(dropDown, "Close", "MENU", hud.HUD_ShowHideDropDown);
			VPButton(dropDown, "HowToPlay", "HOW TO PLAY", hud.HUD_HowToPlayButton);
			VPButton(dropDown, "Settings", "SETTINGS", hud.HUD_SettingsButton);
			VPButton(dropDown, "Rules", "GAMES", uic.ShowChooseRulePanelExtended);

			// deal, double and the bet buttons; the bet buttons take clicks only between hands
			GameObject dealButtons = Child(ui, "DealButtons");
			CanvasGroup dealCanvas = dealButtons.AddComponent<CanvasGroup>();
			// The deal label starts empty. The HUD reads it as child 0 of the button, which is the
			// Label because VPButton creates that child first.
			Button deal = VPButton(dealButtons, "Deal", "", uic.Button_Click_Deal);
			Set(uic, "ButtonDeal", deal);
			Set(hud, "_buttonDealText", deal.transform.GetChild(0).GetComponent<TextMeshProUGUI>());
			Button doubleUp = VPButton(dealButtons, "Double", "DOUBLE", uic.Button_Click_TestHiLoGame);
			doubleUp.gameObject.AddComponent<Image>();
			// The double button starts hidden.
			doubleUp.gameObject.SetActive(false);
			Set(hud, "HiLo_DoubleOrNothingButton", doubleUp.gameObject);
			GameObject betButtons = Child(dealButtons, "BetButtons");
			// The bet buttons get their own canvas group inside the deal group, so they can be
			// blocked apart from Deal.
			Set(uic, "BetAmountCanvasGroup", betButtons.AddComponent<CanvasGroup>());
			VPButton(betButtons, "BetDown", "-", uic.Button_Click_DecraseBet);
			VPButton(betButtons, "BetUp", "+", uic.Button_Click_IncreaseBet);
			VPButton(betButtons, "MaxBet", "MAX BET", uic.Button_Click_MaximizeBet);
			Set(hud, "_currentBetMultiplier", Child<TextMeshProUGUI>(betButtons, "Bet"));
			hud.ThisDealButtonsCanvas = new[] { dealCanvas };

			BuildHiLoUI(ui, uic, hud);

			// the rule panel: one button per rule
			GameObject panel = Child(ui, "RulePanel");
			Set(uic, "ChooseRulePanel", panel.AddComponent<Image>());
			GameObject scroll = Child(panel, "ScrollView");
			scroll.AddComponent<RectTransform>();
			GameObject content = Child(scroll, "Content");
			Set(uic, "ChooseRuleContent", content.AddComponent<RectTransform>());
			for (int i = 0; i < variants.Count; i++)
			{
				// The copy is needed because the lambda captures a variable. With the loop
				// variable itself, all buttons would share i and pass its final value, so three
				// rules would all call Button_Press_Rule(3).
				int rule = i;
				VPButton(content, "Rule" + (i + 1), variants[i], () => uic.Button_Press_Rule(rule));
			}
			// The scroll view starts hidden; the panel's Image is what UIController holds.
			scroll.SetActive(false);

			// out of chips: the store's free chips button and its message
			GameObject bust = Child(ui, "OutOfChips");
			Set(uic, "OutOfChipsScreen", bust.AddComponent<RectTransform>());
			// The button's Label, its child 0, is renamed "text".
			VPButton(bust, "Btn_winfreechips", "FREE CHIPS", uic.Button_Click_OutofChips).transform.GetChild(0).name = "text";
			Child<TextMeshProUGUI>(bust, "TextBustMsg");
			bust.SetActive(false);

			GameObject wheel = Child(ui, "BonusWheel");
			Child(wheel, "Frame");
			Child(wheel, "Wheel").AddComponent<RectTransform>();
			Set(uic, "BonusWheel", wheel);

			GameObject quit = VPScreen(ui, "QuitDialog", "Quit this hand? Your bet will be lost.");
			Set(uic, "QuitDialogRectTransform", quit.GetComponent<RectTransform>());
			// Yes leaves for the rule panel through ShowChooseRulePanel(true); No closes the
			// dialog.
			VPButton(quit, "YesButton", "YES", () => uic.ShowChooseRulePanel(true));
			VPButton(quit, "NoButton", "NO", () => uic.ShowQuitDialog(false));
			Set(uic, "LoadingDialogRectTransform", VPScreen(ui, "LoadingDialog", "LOADING...").GetComponent<RectTransform>());

			// A null title makes VPScreen skip the Title child, so this screen has only the three
			// texts added below.
			GameObject howToPlay = VPScreen(ui, "HowToPlay", null);
			Set(hud, "_howToPlayScreen", howToPlay.GetComponent<RectTransform>());
			Set(hud, "SubHeaderTextMesh", Child<TextMeshProUGUI>(howToPlay, "SubHeader"));
			Set(hud, "HowToPlayTextMesh", Child<TextMeshProUGUI>(howToPlay, "Text"));
			Set(hud, "PageNumTextMesh", Child<TextMeshProUGUI>(howToPlay, "Page"));
			VPButton(howToPlay, "PrevButton", "<", () => hud.Button_NextPrevPageHowToPlay_Click(false));
			VPButton(howToPlay, "NextButton", ">", () => hud.Button_NextPrevPageHowToPlay_Click(true));
			VPButton(howToPlay, "CloseButton", "CLOSE", hud.HUD_HowToPlayHideButton);
			GameObject settings = VPScreen(ui, "Settings", "SETTINGS");
			Set(hud, "_settingsScreen", settings.GetComponent<RectTransform>());
			VPButton(settings, "CloseButton", "CLOSE", hud.HUD_SettingsHideButton);
			GameObject moreGames = VPScreen(ui, "MoreGames", "MORE GAMES");
			Set(hud, "_moreGamesScreen", moreGames.GetComponent<RectTransform>());
			VPButton(moreGames, "CloseButton", "CLOSE", hud.HUD_MoreGamesScreenHide);
			MoreGamesOn(moreGames);
			GameObject rateUs = VPScreen(ui, "RateUs", "RATE US");
			Set(hud, "_rateUsScreen", rateUs.GetComponent<RectTransform>());
			VPButton(rateUs, "CloseButton", "CLOSE", hud.HUD_RateUsScreenHide);
			RateUsViewOn(rateUs);

			// chips flying from the win (start 1) or the bonus (start 0) to the balance
			GameObject chips = Child(ui, "ChipsFx");
			ChipAnimationView chipsFx = chips.AddComponent<ChipAnimationView>();
			// Index 0 is the bonus start and index 1 the win start, the order the comment above
			// gives.
			Set(chipsFx, "startPoints", new[] { Child(ui, "BonusChipStart").transform, Child(ui, "WinChipStart").transform });
			Set(chipsFx, "endPoints", new[] { Child(ui, "BalanceChipEnd").transform });
			chips.SetActive(false);
			hud.coinsFlyFx = chipsFx;
			Set(uic, "chipStartPoint", Child(ui, "ChipStartPoint").transform);

			// the bet, balance and deal texts are the new HUD's (UIController's own stay unset)
			Fill(uic, "CurrentBetAmount", "CurrentBalanceLabel", "ButtonDealText");
			Fill(hud);
		}

		// the double-up: the payout ladder, cash out, the win and lose labels, the mode's texts, stars
		static void BuildHiLoUI(GameObject ui, UIController uic, UIControllerWithNewHud hud)
		{
			// The whole double-up panel shares one canvas group, which the HUD holds.
			GameObject hiLo = Child(ui, "HiLo");
			hud.ThisHiLoButtonsCanvas = hiLo.AddComponent<CanvasGroup>();
			GameObject ladder = Child(hiLo, "payout_bar");
			ladder.AddComponent<RectTransform>();
			HighCardPayoutElementView[] steps = new HighCardPayoutElementView[5];
			// Five ladder steps, each with an amount text and hidden selector and WON marks.
			for (int i = 0; i < 5; i++)
			{
				GameObject step = Child(ladder, "Step" + (i + 1));
				steps[i] = step.AddComponent<HighCardPayoutElementView>();
				Set(steps[i], "amountText", Child<TextMeshProUGUI>(step, "Amount"));
				Set(steps[i], "currentSelector", HiddenLabel<TextMeshProUGUI>(step, "Selector", ">"));
				Set(steps[i], "winningMark", HiddenLabel<TextMeshProUGUI>(step, "Won", "WON"));
			}
			Set(hud, "HighCardPayoutElementView", steps);
			Button cashOut = VPButton(hiLo, "CashOut", "CASH OUT", uic.Button_Click_EndHiLoGame);
			hud.HiLo_CurrentButtonText = cashOut.gameObject;
			// The cash-out text is the button's child 0, its Label.
			hud.HiLo_CurrentButtonTextMesh = cashOut.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
			Set(hud, "HiLo_WinLabelGO", Child<TextMeshProUGUI>(hiLo, "WinLabel"));
			Set(hud, "HiLo_CurrentDoubleAmount", Child<TextMeshProUGUI>(hiLo, "DoubleAmount"));
			TextMeshProUGUI lose = Child<TextMeshProUGUI>(hiLo, "LoseLabel");
			lose.text = "LOSE";
			// The LOSE label starts hidden.
			lose.gameObject.SetActive(false);
			Set(hud, "HiLo_LoseLabelGO", lose);
			Set(hud, "HiLo_DescLabel", Child<TextMeshProUGUI>(hiLo, "Title"));
			Set(hud, "HiLo_DescInfo", Child<TextMeshProUGUI>(hiLo, "Info"));
			GameObject stars = Child(hiLo, "Stars");
			RectTransform[] star = new RectTransform[5];
			// Each of the five stars has an Active overlay that starts hidden.
			for (int i = 0; i < 5; i++)
			{
				GameObject s = Child(stars, "Star" + (i + 1));
				s.AddComponent<Image>();
				star[i] = s.AddComponent<RectTransform>();
				GameObject active = Child(s, "Active");
				active.AddComponent<Image>();
				active.AddComponent<RectTransform>();
				active.SetActive(false);
			}
			Set(hud, "StarsRefs", star);
			Set(hud, "StarsBonusText", Child<TextMeshProUGUI>(hiLo, "StarsBonus"));
		}

		// the card: its face, the HELD and bonus marks, the lower/higher buttons and the win label above it
		static GameObject VPCardPrefab()
		{
			// One prefab carries the face, the marks, the win text and the two choice buttons, all
			// built hidden except the face.
			GameObject card = Engine.CreatePrefab("Card");
			CardView3D view = card.AddComponent<CardView3D>();
			card.AddComponent<Button>();
			Image face = Child<Image>(card, "Face");
			face.gameObject.AddComponent<SpriteLabel>();
			Set(view, "cardImage", face);
			Set(view, "heldMark", HiddenLabel<TextMeshProUGUI>(card, "Held", "HELD"));
			Set(view, "tripleBonusMark", HiddenLabel<TextMeshProUGUI>(card, "Bonus", "3X"));
			Set(view, "wildMark", HiddenLabel<TextMeshProUGUI>(card, "Wild", "WILD"));
			Set(view, "acesOrEightsMark", HiddenLabel<TextMeshProUGUI>(card, "AcesOrEights", "ACES OR EIGHTS"));
			TextMeshProUGUI win = Child<TextMeshProUGUI>(card, "WinAmount");
			win.gameObject.SetActive(false);
			Set(view, "winAmountText", win);
			view._highLowText = new TextMeshProUGUI[2];
			string[] choices = { "LOWER", "HIGHER" };
			// Index 0 is LOWER and index 1 is HIGHER, each a hidden text with its own Button.
			for (int i = 0; i < 2; i++)
			{
				view._highLowText[i] = Child<TextMeshProUGUI>(card, choices[i]);
				view._highLowText[i].text = choices[i];
				view._highLowText[i].gameObject.AddComponent<Button>();
				view._highLowText[i].gameObject.SetActive(false);
			}
			return card;
		}

		// the card faces, one sprite per CardData.GetCardID, and the two card backs
		static List<Sprite> VPCardSprites()
		{
			// The two backs and JOKER come first, followed by each suit in order from CLUBS to
			// SPADES, with values from _2 through ACE inside each suit.
			List<Sprite> sprites = new List<Sprite> { new Sprite { name = "CardBack" }, new Sprite { name = "CardBack_nopattern" }, new Sprite { name = "JOKER" } };
			foreach (Suit suit in new[] { Suit.CLUBS, Suit.DIAMONDS, Suit.HEARTS, Suit.SPADES })
			{
				for (Value value = Value._2; value <= Value.ACE; value++)
				{
					sprites.Add(new Sprite { name = new CardData(suit, value).GetCardID() });
				}
			}
			return sprites;
		}

		// a UI button with a label, its click running action (as the scene's wired OnClick does)
		static Button VPButton(GameObject parent, string name, string label, UnityAction action)
		{
			GameObject go = Child(parent, name);
			Button button = go.AddComponent<Button>();
			// The listener is attached before the label child is made, so the label is the
			// button's first child.
			button.onClick.AddListener(action);
			Child<TextMeshProUGUI>(go, "Label").text = label;
			return button;
		}

		static TextMeshProUGUI[] VPTexts(GameObject parent, params string[] names)
		{
			// The array runs parallel to names: Bet1 to Bet5 land at indices 0 to 4.
			TextMeshProUGUI[] texts = new TextMeshProUGUI[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				texts[i] = Child<TextMeshProUGUI>(parent, names[i]);
			}
			return texts;
		}

		// a hidden screen: its shaded background first (AnimateScreenDefault fades it), then its title
		static GameObject VPScreen(GameObject parent, string name, string title)
		{
			// The Background is the screen's first child, ahead of any Title.
			GameObject screen = Child(parent, name);
			screen.AddComponent<RectTransform>();
			Child<Image>(screen, "Background");
			if (title != null)
			{
				Child<TextMeshProUGUI>(screen, "Title").text = title;
			}
			screen.SetActive(false);
			return screen;
		}

		// the rules that ship with the game (RulesDataController.RulesPayoutData): the same JSON that
		// the config server serves as sc-videopoker
		static string VideoPokerRules()
		{
			// ReadAllText throws if the file is missing, so the scene cannot build without it.
			return File.ReadAllText(Path.Combine(WildTangent.ConfigFolder.Find(), "sc-videopoker.json"));
		}

		static List<string> VPVariantNames(string rules)
		{
			List<string> names = new List<string>();
			// The using block disposes the document. GetProperty throws when RulesVariants or a
			// Name is missing, and the names keep the array's order, which the rule buttons'
			// indices rely on.
			using (JsonDocument doc = JsonDocument.Parse(rules))
			{
				foreach (JsonElement variant in doc.RootElement.GetProperty("RulesVariants").EnumerateArray())
				{
					names.Add(variant.GetProperty("Name").GetString());
				}
			}
			return names;
		}
	}

	/// <summary>
	/// Shows the sprite of the Image beside it as text, so that the host's tree shows a card's face
	/// or a rule's logo (the sprites are named after what they picture).
	/// </summary>
	public class SpriteLabel : TextMeshProUGUI
	{
		/// <summary>
		/// Runs after every Update each frame. A missing sprite gives an empty text, and both uses
		/// place this on an object made with an Image.
		/// </summary>
		void LateUpdate()
		{
			Sprite sprite = GetComponent<Image>().sprite;
			text = sprite == null ? "" : sprite.name;
		}
	}
}
