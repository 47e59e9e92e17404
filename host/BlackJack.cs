/*
 * Builds the BlackJack scene from code: a main camera and a root holding BJLobbyController, whose
 * table prefab is assembled here rather than loaded. BuildBlackJack gives the lobby its table
 * list, its help dialog and its music, plus the BlackJackGame of a table made by BlackJackTable.
 * That table gets its components in a fixed order: the game with three variants, then
 * GameplayController with cards, chips and ad, then the variant felts, then UserInterface with its
 * dialogs and balance label, and last the bonus wheel. ChipFaces is indexed in step with
 * ChipValues by both the chip pools and the bet buttons.
 */
using Casino_BlackJack;
using Casino_TableGames;
using TMPro;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The BlackJack scene: its camera and BJLobbyController, which opens the table prefab of the
	/// chosen variant. The table holds BlackJackGame, GameplayController (before BetVariantsData and
	/// UserInterface wake), the variant backgrounds, the cards and chips, and the bonus wheel.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The chip values in ChipValues order (ButtonBetsRef and the chip pools).</summary>
		static readonly int[] ChipFaces = { 5, 25, 100, 500, 1000, 5000, 10000, 100000, 500000, 1000000 };

		/// <summary>The result sprites in HandResult order after None.</summary>
		static readonly string[] ResultNames = { "Push", "Win", "Lose", "Bust", "Insured", "Blackjack" };

		/// <summary>
		/// The bonus wheel of every variant: a fast turn, then a stop on the prize's wedge.
		/// </summary>
		public const string WheelConfig = "{\"segmentCount\":8,\"animation\":[" +
			"{\"type\":\"rotateForDuration\",\"duration\":1000,\"speed\":720,\"clockwise\":true}," +
			"{\"type\":\"rotateToTarget\",\"duration\":1000,\"speed\":360,\"clockwise\":true,\"targetType\":\"end\",\"rotationOffset\":0,\"targetValue\":0,\"playWheelStopAudio\":true}]," +
			"\"wedges\":[" +
			"{\"backgroundSpriteName\":\"wedge_red\",\"chipAward\":100,\"respinAward\":0,\"segmentCount\":2,\"weight\":40}," +
			"{\"backgroundSpriteName\":\"wedge_black\",\"chipAward\":250,\"respinAward\":0,\"segmentCount\":2,\"weight\":30}," +
			"{\"backgroundSpriteName\":\"wedge_red\",\"chipAward\":500,\"respinAward\":0,\"segmentCount\":2,\"weight\":20}," +
			"{\"backgroundSpriteName\":\"wedge_gold\",\"chipAward\":1000,\"respinAward\":0,\"segmentCount\":2,\"weight\":10}]}";

		static partial void BuildBlackJack()
		{
			GameObject camera = Child(null, "BlackjackCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<tk2dCamera>();

			GameObject root = Child(null, "BlackJack");
			// With the root inactive, the components added below do not run Awake or OnEnable
			// until the root is activated again at the end, after Set has filled in the lobby's
			// fields.
			root.SetActive(false);
			BJLobbyController lobby = root.AddComponent<BJLobbyController>();
			// The lobby is handed the table prefab's BlackJackGame component rather than its
			// GameObject.
			Set(lobby, "BJprefab", BlackJackTable().GetComponent<BlackJackGame>());
			// the scene's own table list: its button shows it, each entry opens a variant
			GameObject tables = Child(root, "TablesButton");
			tables.AddComponent<tk2dTextMesh>().text = "TABLES";
			Button(tables, root, "OpenLobby");
			Set(lobby, "lobbyButton", tables);
			GameObject select = Child(root, "TableSelect");
			// The method name, not the entry's place in the list, chooses the variant: the first
			// entry calls StartVariant2 and the second calls StartVariant1.
			TableEntry(select, root, "SixDecks", "6 DECKS", "StartVariant2");
			TableEntry(select, root, "SingleDeck", "1 DECK", "StartVariant1");
			TableEntry(select, root, "HighRoller", "HIGH ROLLER", "StartVariant3");
			Set(lobby, "lobbyObject", select);
			Set(lobby, "HowToPlay", Child<DialogInterface>(root, "HowToPlay"));
			Set(lobby, "Music", new AudioClip { name = "blackjack_music", length = 60f });
			root.SetActive(true);
		}

		/// <summary>
		/// Adds a labelled child under parent and passes it to Button with the method to call on
		/// target; every table entry targets the root, where BJLobbyController sits.
		/// </summary>
		static void TableEntry(GameObject parent, GameObject target, string name, string label, string method)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<tk2dTextMesh>().text = label;
			Button(go, target, method);
		}

		static GameObject BlackJackTable()
		{
			GameObject table = Engine.CreatePrefab("BlackJackTable");
			// A single TextAsset is shared by all three variants, so they all spin the same wheel.
			TextAsset wheel = new TextAsset(WheelConfig);
			BlackJackGame game = table.AddComponent<BlackJackGame>();
			// Each variant's minimum bet equals its smallest chip (5, 25 and 1000), and each has
			// five chips; the felts below repeat these names and minimum bets, so a change here
			// has to be made there too.
			game.GameVariants = new[]
			{
				Variant("6 Decks", BJ_VARIANT.DECK_6DECKS, 6, 5, 5000, wheel, ChipValues.Chip5, ChipValues.Chip25, ChipValues.Chip100, ChipValues.Chip500, ChipValues.Chip1000),
				Variant("1 Deck", BJ_VARIANT.DECK_1DECK, 1, 25, 10000, wheel, ChipValues.Chip25, ChipValues.Chip100, ChipValues.Chip500, ChipValues.Chip1000, ChipValues.Chip5000),
				Variant("High Roller", BJ_VARIANT.DECK_HIGHROLLER, 6, 1000, 1000000, wheel, ChipValues.Chip1000, ChipValues.Chip5000, ChipValues.Chip10k, ChipValues.Chip100k, ChipValues.Chip500k)
			};
			game.playerData = new BlackJackPlayerData();
			Set(game, "HowToPlay", Child<Animator>(table, "HowToPlayIntro"));

			// Its card animator, chip controller and ad are built as children of the table or as
			// separate prefabs, and handed over by reference.
			GameplayController play = table.AddComponent<GameplayController>();
			play.AnimController = Cards(table);
			play.BetChips = Chips(table);
			play.LocalAdRef = LocalAd().transform;

			// the felt of each variant: BetVariantsData shows the chosen one
			BetVariantsData felt = table.AddComponent<BetVariantsData>();
			GameObject felts = Child(table, "Felt");
			// The felts are listed in the same order as GameVariants, each under a child of Felt
			// named after its variant, with a pattern colour and a lighter spotlight colour.
			felt.AllBetVariants = new[]
			{
				Felt(felts, "6 Decks", 5, new Color(0f, 0.5f, 0f), new Color(0.2f, 0.7f, 0.2f)),
				Felt(felts, "1 Deck", 25, new Color(0f, 0.2f, 0.6f), new Color(0.2f, 0.4f, 0.8f)),
				Felt(felts, "High Roller", 1000, new Color(0.5f, 0f, 0f), new Color(0.7f, 0.2f, 0.2f))
			};

			UserInterface ui = table.AddComponent<UserInterface>();
			ui.BottomUIRef = BottomUIPrefab().transform;
			ui.InsuranceDialogRef = InsuranceDialog().transform;
			// The table is passed in because the dialog's close button has to name the table.
			ui.FreeChipsDialogRef = FreeChipsDialog(table).transform;
			GameObject balance = Child(table, "Balance");
			balance.AddComponent<tk2dTextMesh>();
			balance.AddComponent<ScalableLabel>();
			balance.AddComponent<BalanceLabel>();

			Wheel(table);
			return table;
		}

		/// <summary>
		/// Builds the variant's detail text from the deck count, singular only for one deck: 1
		/// gives "1 deck" and 6 gives "6 decks"; every variant uses the wheel name "blackjack".
		/// </summary>
		static BlackjackVariantsData Variant(string name, BJ_VARIANT variant, int decks, int minBet, int maxBet, TextAsset wheel, params ChipValues[] chips)
		{
			return new BlackjackVariantsData
			{
				name = name, detail = decks + (decks == 1 ? " deck" : " decks"), minBet = minBet, maxBet = maxBet,
				betAmtData = chips, variant = variant, numDecks = decks, configWheelName = "blackjack", wheelConfig = wheel
			};
		}

		/// <summary>
		/// Creates the variant's GameTableBJ background as a child of parent and returns a
		/// BetVariant that points at that background's transform.
		/// </summary>
		static BetVariantsData.BetVariant Felt(GameObject parent, string name, int minBet, Color pattern, Color spotlight)
		{
			GameTableBJ bg = Child<GameTableBJ>(parent, name);
			Fill(bg);
			return new BetVariantsData.BetVariant { name = name, minBet = minBet, BackgroundRef = bg.transform, BackgroundColor = pattern, BackgroundSpotlight = spotlight };
		}

		// ---- cards: the hands, the dealer's hand and the shuffle ----

		static AnimationController Cards(GameObject table)
		{
			GameObject go = Child(table, "Cards");
			AnimationController anim = go.AddComponent<AnimationController>();
			go.AddComponent<AnimationAdvancedDeal>();
			anim.dealCardTime = 0.5f;
			anim.dealerFlipCardTime = 0.6f;
			anim.shuffleTimes = 2;
			anim.shuffleTimeSeconds = 1f;

			GameObject card = Engine.CreatePrefab("PlayingCard");
			// The card prefab keeps a transform from a separate CardSprite prefab as its sprite
			// reference.
			card.AddComponent<PlayingCard>().SpriteCardRef = Engine.CreatePrefab("CardSprite").AddComponent<tk2dSprite>().transform;
			anim.PlayingCardRef = card.transform;

			GameObject hand = Engine.CreatePrefab("PlayerHand");
			Child<ScalableLabel>(Child<tk2dSprite>(hand, "Total").gameObject, "Value");
			Child<tk2dSlicedSprite>(hand, "Active");
			Child<tk2dSprite>(hand, "Result");
			anim.PlayerHandReference = hand.transform;
			PlayerHandRoot handRoot = Child<PlayerHandRoot>(go, "PlayerHands");
			handRoot.ToPlayerHandPosition = new Vector3(400f, 300f, 0f);
			handRoot.ToDealerDiscardPosition = new Vector3(-400f, 300f, 0f);
			anim.PlayerHandRoot = handRoot.transform;
			// Entry n-1 is the layout for n hands. Each x is (i - (n-1)/2) * 220, which centres
			// the hands: three hands sit at -220, 0 and 220, and two at -110 and 110. Three or
			// four hands are scaled to 0.8, so at most four hands have a layout.
			anim.PlayerHandsPosition = new AnimationController.HandStateTransforms[4];
			for (int n = 1; n <= 4; n++)
			{
				AnimationController.HandStateTransforms layout = new AnimationController.HandStateTransforms { handCount = n, Position = new Vector3[n], Scaling = new Vector3[n] };
				for (int i = 0; i < n; i++)
				{
					layout.Position[i] = new Vector3((i - (n - 1) / 2f) * 220f, -150f, 0f);
					layout.Scaling[i] = Vector3.one * (n > 2 ? 0.8f : 1f);
				}
				anim.PlayerHandsPosition[n - 1] = layout;
			}
			anim.PlayerHandScaleWhileActive = new Vector3(0.1f, 0.1f, 0f);
			// StateSprites[i] matches ResultNames[i], so index 0 is Push. Each sprite's text is
			// its name in capitals, for example "BLACKJACK".
			anim.StateSprites = new Transform[ResultNames.Length];
			for (int i = 0; i < ResultNames.Length; i++)
			{
				GameObject state = Engine.CreatePrefab(ResultNames[i]);
				state.AddComponent<tk2dSprite>();
				state.AddComponent<tk2dTextMesh>().text = ResultNames[i].ToUpperInvariant();
				anim.StateSprites[i] = state.transform;
			}

			GameObject dealer = Child(go, "DealerHand");
			Child<ScalableLabel>(Child<tk2dSprite>(dealer, "Total").gameObject, "Value");
			dealer.AddComponent<AnimationBlackjackCheck>();
			anim.DealerHandTransforms = dealer.transform;

			GameObject decks = Child(go, "Decks");
			for (int i = 0; i < 6; i++)
			{
				Child<tk2dSprite>(decks, "Deck" + i);
			}
			// The six deck sprites and the SHUFFLING text start hidden.
			decks.SetActive(false);
			anim.DecksTransform = decks.transform;
			GameObject info = Child(go, "ShuffleInfo");
			info.AddComponent<tk2dTextMesh>().text = "SHUFFLING";
			info.SetActive(false);
			anim.hud_ShuffleInfo = info.transform;
			GameObject shuffled = Child(go, "ShuffledCards");
			anim.cardsToShuffle = new tk2dSprite[6];
			for (int i = 0; i < 6; i++)
			{
				anim.cardsToShuffle[i] = Child<tk2dSprite>(shuffled, "Card" + i);
				// The first three shuffle cards sit at x 375, 225 and 75, and the last three
				// mirror them at -375, -225 and -75.
				anim.cardsToShuffle[i].transform.localPosition = new Vector3(i < 3 ? 375 - 150 * i : -375 + 150 * (i - 3), 0f, 0f);
			}
			return anim;
		}

		// ---- chips on the felt: one pool per chip value ----

		static BetChipController Chips(GameObject table)
		{
			GameObject go = Child(table, "BetChips");
			BetChipController chips = go.AddComponent<BetChipController>();
			chips.ChipPoolTransform = Child(go, "ChipPool").transform;
			chips.playerPosVector = new Vector2(0f, -400f);
			chips.dealerPosVector = new Vector2(0f, 400f);
			chips.stackYDisplacementVector = new Vector2(0f, 4f);
			chips.stackXDisplacementVector = new Vector2(30f, 0f);
			// Entry i is cast to (ChipValues)i and paired with ChipFaces[i], so ChipFaces must
			// stay in ChipValues order. Targets run from x -135 at i 0 to 135 at i 9, 30 apart,
			// which is the same as the horizontal stack step.
			chips.BetTargetPosTransforms = new BetChipController.BetChipValue[ChipFaces.Length];
			for (int i = 0; i < ChipFaces.Length; i++)
			{
				GameObject chip = Engine.CreatePrefab("BetChip" + ChipFaces[i]);
				chip.AddComponent<tk2dSprite>();
				GameObject target = Child(go, "Target" + ChipFaces[i]);
				target.transform.localPosition = new Vector3(-135f + 30f * i, -60f, 0f);
				// the small chips have the deeper pools
				chips.BetTargetPosTransforms[i] = new BetChipController.BetChipValue { Value = (ChipValues)i, BetChip = chip.transform, BetChipsPoolAmount = i < 2 ? 20 : 10, BetTargetPosTransform = target.transform };
			}
			GameObject total = Child(go, "TotalBet");
			// The total-bet display is a TotalBet child with a ScalableLabel named Value.
			chips.TotalBetChipInfo = new BetChipController.TotalBetChip { totalBetGameObject = total.transform, totalBetLabel = Child<ScalableLabel>(total, "Value") };
			return chips;
		}

		// ---- the bottom buttons ----

		static GameObject BottomUIPrefab()
		{
			GameObject go = Engine.CreatePrefab("BottomUI");
			BottomUI ui = go.AddComponent<BottomUI>();
			ui.ButtonDealRef = UIButton("ButtonDeal", "DEAL");
			ui.ButtonClearRef = UIButton("ButtonClear", "CLEAR");
			ui.ButtonHitRef = UIButton("ButtonHit", "HIT");
			ui.ButtonStandRef = UIButton("ButtonStand", "STAND");
			ui.ButtonDoubleRef = UIButton("ButtonDouble", "DOUBLE");
			ui.ButtonSplitRef = UIButton("ButtonSplit", "SPLIT");
			ui.ButtonContinueRef = UIButton("ButtonContinue", "CONTINUE");
			ui.ButtonBet2xRef = UIButton("ButtonBet2x", "BET 2X");
			// There is one bet button for each chip value, carrying that value. Its label uses
			// "#,##0", so 1000000 shows as "1,000,000".
			ui.ButtonBetsRef = new Transform[ChipFaces.Length];
			for (int i = 0; i < ChipFaces.Length; i++)
			{
				GameObject chip = Engine.CreatePrefab("Chip" + ChipFaces[i]);
				chip.AddComponent<tk2dSprite>();
				chip.AddComponent<tk2dTextMesh>().text = ChipFaces[i].ToString("#,##0");
				chip.AddComponent<tk2dUIItem>();
				chip.AddComponent<BetButton>().betValue = ChipFaces[i];
				ui.ButtonBetsRef[i] = chip.transform;
			}
			ui.BetScalerObject = Child<BetListGrid>(go, "BetList");
			ui.ButtonRuntimePositions = new ButtonPositions[0];
			return go;
		}

		/// <summary>
		/// Every bottom button is its own prefab with a sprite, a text label, a tk2dUIItem, a
		/// tk2dButton and a camera anchor.
		/// </summary>
		static Transform UIButton(string name, string label)
		{
			GameObject go = Engine.CreatePrefab(name);
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dTextMesh>().text = label;
			go.AddComponent<tk2dUIItem>();
			go.AddComponent<tk2dButton>();
			go.AddComponent<tk2dCameraAnchor>();
			return go.transform;
		}

		// ---- dialogs ----

		static GameObject InsuranceDialog()
		{
			GameObject go = Engine.CreatePrefab("InsuranceDialog");
			go.AddComponent<tk2dTextMesh>().text = "INSURANCE?";
			// UserInterface wires children 1 and 2 to itself
			Child<tk2dTextMesh>(go, "Message").text = "Dealer shows an ace. Insure for half your bet?";
			GameObject yes = Child(go, "ButtonInsure");
			yes.AddComponent<tk2dTextMesh>().text = "YES";
			// Clicks go by SendMessage to the method names exactly as written here, InsureHand and
			// IgnorInsureHand.
			yes.AddComponent<tk2dUIItem>().SendMessageOnClickMethodName = "InsureHand";
			GameObject no = Child(go, "ButtonNoInsure");
			no.AddComponent<tk2dTextMesh>().text = "NO";
			no.AddComponent<tk2dUIItem>().SendMessageOnClickMethodName = "IgnorInsureHand";
			no.AddComponent<tk2dCameraAnchor>();
			return go;
		}

		// Kept in an inactive holder inside the table, so that its close button can name the
		// table's UserInterface, which instantiates a copy of it.
		static GameObject FreeChipsDialog(GameObject table)
		{
			GameObject templates = Child(table, "Templates");
			templates.SetActive(false);
			GameObject go = Child(templates, "FreeChipsDialog");
			go.AddComponent<tk2dTextMesh>().text = "OUT OF CHIPS";
			Child<tk2dTextMesh>(go, "Message").text = "Get more chips to keep playing.";
			GameObject get = Child(go, "Btn_winfreechips");
			get.AddComponent<tk2dTextMesh>().text = "GET CHIPS";
			get.AddComponent<tk2dUIItem>();
			GameObject close = Child(go, "Btn_close");
			close.AddComponent<tk2dTextMesh>().text = "NO THANKS";
			// The close button calls PressClossFreeChipsViewAd on the table, not on the dialog.
			Button(close, table, "PressClossFreeChipsViewAd");
			return go;
		}

		// the house's own ad, shown every few hands; closing it brings in the bonus wheel
		static GameObject LocalAd()
		{
			GameObject go = Engine.CreatePrefab("LocalAd");
			go.AddComponent<LocalAdController>();
			go.AddComponent<tk2dTextMesh>().text = "Play the bonus wheel!";
			GameObject close = Child(go, "CloseButton");
			close.AddComponent<tk2dTextMesh>().text = "CLOSE";
			// The close button calls CloseAd on the ad object itself, where LocalAdController
			// sits.
			Button(close, go, "CloseAd");
			return go;
		}

		// ---- the bonus wheel ----

		static void Wheel(GameObject table)
		{
			GameObject go = Child(table, "BonusWheel");
			AnimatorController controller = Controller(0.5f, "Off", "In", "Out");
			// Each trigger names its target state, with Any as the source rather than a particular
			// state; Init goes back to Off.
			controller.AddTransition("Any", "In", AnimatorCondition.Trigger("BJwheel_in"));
			controller.AddTransition("Any", "Out", AnimatorCondition.Trigger("BJwheel_out"));
			controller.AddTransition("Any", "Off", AnimatorCondition.Trigger("Init"));
			go.AddComponent<Animator>().runtimeAnimatorController = controller;

			GameObject spinner = Child(go, "Wheel");
			BlackjackWheelSpinAnimator anim = spinner.AddComponent<BlackjackWheelSpinAnimator>();
			// The wedge prefab holds its background, its prize text and its peg, and the spin
			// animator uses it for every wedge.
			GameObject wedge = Engine.CreatePrefab("Wedge");
			BlackjackSpinWheelWedgeMediator wedgeMediator = wedge.AddComponent<BlackjackSpinWheelWedgeMediator>();
			Set(wedgeMediator, "m_backgroundSprite", Child<tk2dSprite>(wedge, "Background"));
			Set(wedgeMediator, "m_textSprite", Child<TextMeshPro>(wedge, "Prize"));
			Set(wedgeMediator, "m_peg", Child<tk2dSprite>(wedge, "Peg"));
			Set(anim, "WedgePrefab", wedge);
			Set(anim, "WheelHolder", Child(spinner, "WheelHolder"));
			// The flipper is a child of the spinner, yet it is handed over in the animator's
			// FlipperPrefab field.
			GameObject flipper = Child(spinner, "Flipper");
			BlackjackWheelFlipperMediator flip = flipper.AddComponent<BlackjackWheelFlipperMediator>();
			Fill(flip);
			Set(anim, "FlipperPrefab", flipper);

			BlackjackWheelSpinManager manager = go.AddComponent<BlackjackWheelSpinManager>();
			Set(manager, "wheelSpinAnimator", anim);
			GameObject award = Child(go, "TotalBonusAmount");
			AnimatorController awardController = Controller(0.5f, "Hidden", "Shown");
			// The award display has its own controller: PlayIntro shows it and PlayOutro hides it.
			awardController.AddTransition("Any", "Shown", AnimatorCondition.Trigger("PlayIntro"));
			awardController.AddTransition("Any", "Hidden", AnimatorCondition.Trigger("PlayOutro"));
			award.AddComponent<Animator>().runtimeAnimatorController = awardController;
			Set(manager, "TotalBonusAmountObject", award);
			Set(manager, "TotalBonusAmountText", Child<TextMeshPro>(award, "Amount"));
			GameObject tap = Child(go, "TapToSpin");
			tap.AddComponent<tk2dTextMesh>().text = "TAP TO SPIN";
			// The tap calls BeginSpin on the wheel object, which holds BlackjackWheelSpinManager,
			// and it starts hidden.
			Button(tap, go, "BeginSpin");
			tap.SetActive(false);
			Set(manager, "TapToSpinObject", tap);
			Set(manager, "EndButton", Child(go, "EndButton"));
			Set(manager, "DailySpinBackground", Child(go, "Background"));
		}
	}
}
