/*
 * Plays video poker as a simulated player, from the lobby through deal, draw, the hi-lo double-up
 * and the menus, and then calls the scene's combo controller directly to check how hands rank.
 * Every test starts with OpenVideoPoker, which records the engine's exception count, and ends by
 * asserting that count has not changed. Deals are made predictable by replacing the game deck's
 * cards before Deal and appending to the shuffled cards before Draw, so the hands and chip totals
 * asserted are fixed. The helpers keep no state of their own: each reads the live scene, chips or
 * card faces when called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using HostGame = Host.Game;

namespace Casino.Tests
{
	/// <summary>
	/// Video poker from the lobby's Video Poker button: the rules and pay table, bets, deal and
	/// draw, the hi-lo double-up, the rule panel and the HUD; then the hand ranking.
	/// </summary>
	public class VideoPokerTests : GameTest
	{
		/// <summary>
		/// Paths are built by concatenation; an index in brackets, as in Cards + "[2]", picks one
		/// of the cloned card objects.
		/// </summary>
		const string UI = "VideoPoker/UI/";
		const string Cards = UI + "Cards/Card(Clone)";
		/// <summary>
		/// Lobby is the HUD button that leaves the game; LobbyButton is the video poker button on
		/// the lobby's second page.
		/// </summary>
		const string Lobby = "PersistentObjects(Clone)/HudOverlay/LobbyButton";
		const string LobbyButton = "Lobby/LockedLobbyContainer/Page2/SlotButton(Clone)";

		/// <summary>
		/// Exception count taken once the scene has loaded, so errors raised while starting up are
		/// not blamed on the test.
		/// </summary>
		int exceptions;

		// a player of level 5 (video poker unlocks there) with 25,000 chips taps Video Poker in the
		// lobby: the first tap downloads it, the next opens it with the saved rule set
		void OpenVideoPoker()
		{
			// Set before StartToLobby, so the variable is already there when the game starts.
			Environment.SetEnvironmentVariable("CASINO_SEED", "6");
			Player.StartToLobby();
			PersistentDataManager.AddLevels(4);
			// ModifyChipCount takes a change, not a total, so subtracting the current count sets
			// the balance to exactly 25,000; with 1,000 chips the change is +24,000.
			PersistentDataManager.ModifyChipCount(25000 - Chips);
			Player.Frames(2);
			Player.Click(LobbyButton);
			// The Text check requires the sprite to exist with text, so a sprite not yet created
			// does not end the wait as if the download were done.
			Player.FramesUntil(() => Player.Text(LobbyButton + "/disabledSprite") != null && !Player.Visible(LobbyButton + "/disabledSprite") && !Player.Visible(LobbyButton + "/progressBar"), "the download");
			Player.Click(LobbyButton);
			// The scene counts as ready only when Deal is shown with its idle label.
			Player.FramesUntil(() => Player.Visible(UI + "DealButtons/Deal") && Player.Text(UI + "DealButtons/Deal/Label") == "DEAL", "the video poker scene");
			Player.Wait(0.5f);
			exceptions = Engine.ExceptionCount;
		}

		/// <summary>
		/// Command returns an empty string on success; any message, such as the not-interactable
		/// text checked later, fails the assertion and shows in its output.
		/// </summary>
		static void Click(string path)
		{
			Assert.Equal("", HostGame.Command("click " + path));
		}

		static long Chips
		{
			get { return PersistentDataManager.GetChips(); }
		}

		/// <summary>
		/// Returns the first active component of the type found, so each controller is taken to be
		/// single in the scene.
		/// </summary>
		static T Scene<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		// the faces of the five cards, as the player sees them
		static List<string> Faces()
		{
			// A frame is run first so the labels show the latest state of the cards.
			Engine.Frame();
			List<string> faces = new List<string>();
			for (int i = 0; i < 5; i++)
			{
				faces.Add(Player.Text(Cards + "[" + i + "]/Face"));
			}
			return faces;
		}

		// a card of the current variant's deck (a deuce made wild keeps its printed name)
		static CardData Card(string id)
		{
			// A fresh deck is built from the current rules, so the IDs must belong to the active
			// variant; an unknown ID finds nothing and gives the type's default.
			return new DeckData(Scene<RulesDataController>().CurrentRules.DeckRules).Cards.Find(c => c.GetCardID() == id);
		}

		static List<CardData> Deck(params string[] ids)
		{
			return new List<string>(ids).ConvertAll(Card);
		}

		// stacks the deck with these five cards, deals them and waits for the deal to end
		static void DealStacked(params string[] ids)
		{
			// The game deck then holds only these five, so the deal must take them all, though not
			// always in this order on screen.
			Scene<DeckController>().GameDeck.Cards = Deck(ids);
			Click(UI + "DealButtons/Deal");
			Engine.Wait(1.5f);
		}

		// holds the cards whose faces are given, stacks the cards to come and draws
		static void HoldAndDraw(string[] held, params string[] coming)
		{
			// Faces are read first because the dealt order on screen can differ from the stacked
			// order; IndexOf finds the position, and a face not shown gives -1 and a path that
			// fails to click.
			List<string> faces = Faces();
			foreach (string face in held)
			{
				Click(Cards + "[" + faces.IndexOf(face) + "]");
			}
			// The cards are added after the deal has emptied the five-card deck, and the test
			// checks that they replace exactly the cards not held.
			Scene<DeckController>().ShuffledCards.AddRange(Deck(coming));
			// During a hand the same button is Draw.
			Click(UI + "DealButtons/Deal");
			Engine.Wait(1.5f);
		}

		[Fact]
		public void OpeningTheGameLoadsTheRulesAndShowsThePayTableForTheBet()
		{
			OpenVideoPoker();
			Assert.Equal("Jacks or Better", Player.Text(UI + "RuleLogo/Logo"));
			// The royal flush row joined with its five bet columns: 25,000 per 100 up to 100,000
			// at bet four, then 400,000 at bet five.
			Assert.Equal("ROYAL FLUSH 25,000 50,000 75,000 100,000 400,000", Player.Text(UI + "PayTable/Row/Name") + " " + string.Join(" ", new[] { 1, 2, 3, 4, 5 }.Select(i => Player.Text(UI + "PayTable/Row/Bet" + i))));
			// The header row is "Row" and the rest are clones, so clone 7 is the Jacks or Better
			// line, which at bet one pays back the 100 bet.
			Assert.Equal("JACKS OR BETTER", Player.Text(UI + "PayTable/Row(Clone)[7]/Name"));
			Assert.Equal("100", Player.Text(UI + "PayTable/Row(Clone)[7]/Bet1"));
			Assert.Equal("100", Player.Text(UI + "DealButtons/BetButtons/Bet"));
			Assert.True(Player.Visible(UI + "BetColumns/BetColumn1"));
			Assert.Equal("DEAL", Player.Text(UI + "DealButtons/Deal/Label"));
			Assert.Equal("25,000", Player.Text(UI + "TopBar/Balance/Text"));
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		[Fact]
		public void BetsChangeTheBetAndThePayTableColumnAndAreRefusedBeyondTheBalance()
		{
			OpenVideoPoker();
			Click(UI + "DealButtons/BetButtons/BetUp");
			Assert.Equal("200", Player.Text(UI + "DealButtons/BetButtons/Bet"));
			// Each step is 100 chips and shows exactly one pay-table column, the one for the bet.
			Assert.True(Player.Visible(UI + "BetColumns/BetColumn2") && !Player.Visible(UI + "BetColumns/BetColumn1"));
			Click(UI + "DealButtons/BetButtons/BetDown");
			Assert.Equal("100", Player.Text(UI + "DealButtons/BetButtons/Bet"));
			Click(UI + "DealButtons/BetButtons/MaxBet");
			Assert.Equal("500", Player.Text(UI + "DealButtons/BetButtons/Bet"));
			Assert.True(Player.Visible(UI + "BetColumns/BetColumn5"));

			// 300 chips: max bet and a raise past 300 are refused, and the bet shows red
			Click(UI + "DealButtons/BetButtons/BetDown");
			// Two steps down from 500 leave 300, which the balance of 300 then caps.
			Click(UI + "DealButtons/BetButtons/BetDown");
			PersistentDataManager.ModifyChipCount(300 - Chips);
			Click(UI + "DealButtons/BetButtons/MaxBet");
			Click(UI + "DealButtons/BetButtons/BetUp");
			Assert.Equal("300", Player.Text(UI + "DealButtons/BetButtons/Bet"));
			// A bet the balance can only just cover is shown in red.
			Assert.Equal(Color.red, HostGame.Find(UI + "DealButtons/BetButtons/Bet").GetComponent<TMPro.TMP_Text>().color);

			// fewer chips than the smallest bet: Deal shows the out-of-chips screen and takes nothing
			PersistentDataManager.ModifyChipCount(50 - Chips);
			Click(UI + "DealButtons/Deal");
			Engine.Frames(30);
			Assert.True(Player.Visible(UI + "OutOfChips"));
			Assert.Equal("OUT OF CHIPS", Player.Text(UI + "OutOfChips/TextBustMsg"));
			Assert.Equal("FREE CHIPS", Player.Text(UI + "OutOfChips/Btn_winfreechips/text"));
			// Nothing is taken when the bet cannot be met.
			Assert.Equal(50, Chips);
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		[Fact]
		public void DealTakesTheBetTheHeldCardsStayTheDrawReplacesTheOthersAndTheHandIsPaid()
		{
			OpenVideoPoker();
			DealStacked("JACK_SPADES", "JACK_HEARTS", "JACK_DIAMONDS", "_3_CLUBS", "_5_DIAMONDS");
			// Dealing takes the 100 bet straight away: 24,900.
			Assert.Equal(25000 - 100, Chips);
			List<string> dealt = Faces();
			// Sorted by ordinal order, where 'J' comes before '_', so the jacks lead whatever the
			// dealt positions.
			Assert.Equal(new[] { "JACK_DIAMONDS", "JACK_HEARTS", "JACK_SPADES", "_3_CLUBS", "_5_DIAMONDS" }, dealt.OrderBy(f => f, StringComparer.Ordinal));
			Assert.Equal("DRAW", Player.Text(UI + "DealButtons/Deal/Label"));
			Assert.Equal(VideoPokerController.GameState.FIRSTDEAL, Scene<VideoPokerController>().CurrentGameState);
			// Bet buttons are locked during a hand, and Command reports that rather than an empty
			// string.
			Assert.Equal(UI + "DealButtons/BetButtons/BetUp is not interactable\n", HostGame.Command("click " + UI + "DealButtons/BetButtons/BetUp"));

			HoldAndDraw(new[] { "JACK_SPADES", "JACK_HEARTS", "JACK_DIAMONDS" }, "KING_CLUBS", "_4_DIAMONDS");
			List<string> drawn = Faces();
			for (int i = 0; i < 5; i++)
			{
				// A held jack must keep its place; any other place may show any drawn card.
				Assert.Equal(dealt[i].StartsWith("JACK") ? dealt[i] : drawn[i], drawn[i]);
			}
			Assert.Equal(new[] { "JACK_DIAMONDS", "JACK_HEARTS", "JACK_SPADES", "KING_CLUBS", "_4_DIAMONDS" }, drawn.OrderBy(f => f, StringComparer.Ordinal));
			Assert.Equal("3 OF A KIND WIN = 300", Player.Text(UI + "WinningHand/Hand1"));
			// Three of a kind pays 300 for a 100 bet: 24,900 + 300 = 25,200.
			Assert.Equal(25000 + 200, Chips);
			Assert.Equal(VideoPokerController.GameState.FINISHDEAL, Scene<VideoPokerController>().CurrentGameState);
			Assert.True(Player.Visible(UI + "DealButtons/Double"));

			// a hand that pays nothing: back to waiting for the deal, nothing paid
			DealStacked("_2_SPADES", "_7_HEARTS", "_9_DIAMONDS", "QUEEN_CLUBS", "_5_DIAMONDS");
			HoldAndDraw(new string[0], "_3_CLUBS", "_4_HEARTS", "_8_SPADES", "_10_CLUBS", "KING_HEARTS");
			Assert.False(Player.Visible(UI + "WinningHand"));
			// A losing hand only costs its bet: 25,200 - 100 = 25,100.
			Assert.Equal(25000 + 100, Chips);
			Assert.Equal("DEAL", Player.Text(UI + "DealButtons/Deal/Label"));
			Assert.Equal(VideoPokerController.GameState.WAITINGFORDEAL, Scene<VideoPokerController>().CurrentGameState);
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		// the hi-lo card to guess against the open card before it: the right and the wrong choice
		static string Guess(int card, bool right)
		{
			List<CardData> cards = Scene<DeckController>().CurrentCards;
			// Compares the card to guess with the card just before it; equal values count as not
			// higher, so the right choice is then LOWER.
			bool higher = cards[card].CardValue > cards[card - 1].CardValue;
			return Cards + "[" + card + "]/" + (higher == right ? "HIGHER" : "LOWER");
		}

		[Fact]
		public void HiLoRightGuessDoublesTheWinCollectPaysItAndAWrongGuessLosesIt()
		{
			OpenVideoPoker();
			DealStacked("JACK_SPADES", "JACK_HEARTS", "JACK_DIAMONDS", "_3_CLUBS", "_5_DIAMONDS");
			HoldAndDraw(new[] { "JACK_SPADES", "JACK_HEARTS", "JACK_DIAMONDS" }, "KING_CLUBS", "_4_DIAMONDS");
			Assert.Equal(25000 + 200, Chips);

			// the win goes on the double-up: the open card, the next one to guess
			Engine.Wait(2f);
			Click(UI + "DealButtons/Double");
			Engine.Wait(1.5f);
			// The 300 win is staked on the double-up and leaves the balance: 25,200 - 300 =
			// 24,900.
			Assert.Equal(25000 - 100, Chips);
			Assert.Equal("High/Low Bonus", Player.Text(UI + "HiLo/Title"));
			Assert.Equal(Scene<DeckController>().CurrentCards[0].GetCardID(), Faces()[0]);
			Assert.True(Player.Visible(Cards + "[1]/HIGHER") && Player.Visible(Cards + "[1]/LOWER"));
			Click(Guess(1, true));
			Engine.Frame();
			Assert.True(Player.Visible(UI + "HiLo/payout_bar/Step2/Won"));
			// A right guess doubles the 300 stake to 600 and marks the second step of the payout
			// bar.
			Assert.Equal("600", Player.Text(UI + "HiLo/payout_bar/Step2/Amount"));
			Assert.True(Player.Visible(Cards + "[2]/HIGHER"));
			Click(UI + "HiLo/CashOut");
			Engine.Wait(1f);
			// Cashing out pays the doubled amount: 24,900 + 600 = 25,500.
			Assert.Equal(25000 - 100 + 600, Chips);
			Assert.Equal("DEAL", Player.Text(UI + "DealButtons/Deal/Label"));

			// the next win, a wrong guess: BUST, nothing paid
			DealStacked("QUEEN_SPADES", "QUEEN_HEARTS", "QUEEN_DIAMONDS", "_3_CLUBS", "_5_DIAMONDS");
			// Three queens pay 300: 25,500 - 100 + 300 = 25,700, and the double-up then takes 300
			// back.
			HoldAndDraw(new[] { "QUEEN_SPADES", "QUEEN_HEARTS", "QUEEN_DIAMONDS" }, "KING_CLUBS", "_4_DIAMONDS");
			Engine.Wait(2f);
			Click(UI + "DealButtons/Double");
			Engine.Wait(1.5f);
			Click(Guess(1, false));
			Engine.Wait(1f);
			Assert.Equal("BUST", Player.Text(UI + "WinningHand/Extra"));
			// After a bust the cash-out button only returns to the game.
			Assert.Equal("BACK", Player.Text(UI + "HiLo/CashOut/Label"));
			Click(UI + "HiLo/CashOut");
			Engine.Wait(1f);
			// The staked 300 is lost on BUST, so the total is 25,400.
			Assert.Equal(25000 - 100 + 600 - 100, Chips);
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		[Fact]
		public void RulePanelChoosesAnotherRuleSetAndTheMenuOpensHowToPlayAndSettings()
		{
			OpenVideoPoker();
			Assert.False(Player.Visible(UI + "RulePanel/ScrollView"));
			// The back button opens the rule panel rather than leaving the game.
			Click(UI + "TopBar/BackButton");
			Engine.Frames(10);
			Assert.Equal("Deuces Wild", Player.Text(UI + "RulePanel/ScrollView/Content/Rule2/Label"));
			Click(UI + "RulePanel/ScrollView/Content/Rule2");
			Engine.Frames(10);
			Assert.False(Player.Visible(UI + "RulePanel/ScrollView"));
			Assert.Equal("Deuces Wild", Player.Text(UI + "RuleLogo/Logo"));
			Assert.Equal("FOUR DEUCES", Player.Text(UI + "PayTable/Row(Clone)[0]/Name"));
			// Deuces Wild has its own pay table: FOUR DEUCES heads it and 3 OF A KIND is the ninth
			// cloned row.
			Assert.Equal("3 OF A KIND", Player.Text(UI + "PayTable/Row(Clone)[8]/Name"));

			Click(UI + "MainMenu/HowToPlayButton");
			Engine.Frames(30);
			Assert.True(Player.Visible(UI + "HowToPlay"));
			Assert.StartsWith("All 2s are wild", Player.Text(UI + "HowToPlay/Text"));
			Assert.Equal("1/2", Player.Text(UI + "HowToPlay/Page"));
			Click(UI + "HowToPlay/NextButton");
			// Page number and subheader are joined to check both in one assertion.
			Assert.Equal("2/2 Standard Poker Hands", Player.Text(UI + "HowToPlay/Page") + " " + Player.Text(UI + "HowToPlay/SubHeader"));
			Click(UI + "HowToPlay/CloseButton");
			Engine.Frames(30);
			Assert.False(Player.Visible(UI + "HowToPlay"));

			Click(UI + "TopBar/MenuButton");
			Engine.Frames(30);
			Click(UI + "DropDown/Settings");
			Engine.Frames(30);
			// Opening Settings closes the drop-down it was chosen from.
			Assert.True(Player.Visible(UI + "Settings") && !Player.Visible(UI + "DropDown"));
			Click(UI + "Settings/CloseButton");
			Engine.Frames(30);
			Assert.False(Player.Visible(UI + "Settings"));
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		[Fact]
		public void TheLobbyButtonAsksFirstWhileAHandIsHeldAndThenReturnsToTheLobby()
		{
			OpenVideoPoker();
			DealStacked("_2_SPADES", "_7_HEARTS", "_9_DIAMONDS", "QUEEN_CLUBS", "_5_DIAMONDS");
			// With a hand dealt and not yet drawn, leaving asks first.
			Click(Lobby);
			Engine.Frames(10);
			Assert.True(Player.Visible(Lobby + "/ConfirmDialog"));
			Click(Lobby + "/ConfirmDialog/StayButton");
			HoldAndDraw(new string[0], "_3_CLUBS", "_4_HEARTS", "_8_SPADES", "_10_CLUBS", "KING_HEARTS");
			// Once the hand has been drawn, the same button leaves without asking.
			Click(Lobby);
			Engine.Frames(120);
			// global:: is needed because the Lobby string constant hides the Lobby class here.
			Assert.Equal(global::Lobby.SCENE_NAME, SceneManager.GetActiveScene().name);
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		[Fact]
		public void DrawsInOneFramePickAtRandomAndASecondDealingKeepsItsOwnCallback()
		{
			OpenVideoPoker();
			// two draws in one frame, each from the whole deck in the same order
			DeckController deck = Scene<DeckController>();
			deck.PrepareCards();
			foreach (int i in new[] { 0, 1 })
			{
				// Each draw starts from the whole deck in the same order, so a draw that always
				// took the first card would give both positions the same card.
				deck.ShuffledCards.Clear();
				deck.ShuffledCards.AddRange(deck.GameDeck.Cards);
				deck.ChangeTheCard(i);
			}
			Assert.NotEqual(deck.CurrentCards[0].GetCardID(), deck.CurrentCards[1].GetCardID());

			// a second dealing starts while the first is still turning its cards
			CardAnimationController animation = Scene<CardAnimationController>();
			List<string> calls = new List<string>();
			// DealCards takes card positions, a callback per position and a callback for the end
			// of the dealing.
			animation.DealCards(new List<int> { 0, 1, 2 }, i => calls.Add("a" + i), () => calls.Add("a done"));
			Engine.Frame();
			// Starts one frame later, while the first dealing is still animating.
			animation.DealCards(new List<int> { 3 }, i => calls.Add("b" + i), () => calls.Add("b done"));
			Engine.Wait(1.5f);
			// Sorting ignores the order the calls came in and checks only that each callback ran
			// once with its own dealing's label; ' ' sorts before '0', so "a done" comes first.
			Assert.Equal(new[] { "a done", "a0", "a1", "a2", "b done", "b3" }, calls.OrderBy(c => c, StringComparer.Ordinal));
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}

		// the best hand of the five cards in a variant's rules (0 Jacks or Better, 1 Deuces Wild,
		// 2 Bonus Poker), by its pay table name; "" when it pays nothing
		static string Hand(int variant, params string[] ids)
		{
			// The variant index is static, so each call also leaves the game on the variant it
			// asked for.
			GameCoreData.currentVariantIndex = variant;
			RulesDataController rules = Scene<RulesDataController>();
			rules.SetCurrentVariant();
			CardComboController combos = Scene<CardComboController>();
			combos.SetRules(rules.CurrentRules);
			// The cards are set before Reset and detection, in the order the controller is driven
			// here.
			combos.SetComboCards(Deck(ids).ToArray());
			combos.Reset();
			combos.DetectCombo();
			CardComboTypeData hand = combos.CurrentCombo().ComboType;
			// A hand that pays nothing has no combo type, which becomes "".
			return hand == null ? "" : hand.Name;
		}

		[Fact]
		public void HandsRankByThePayTableWithWildDeucesAndTheAceLowStraight()
		{
			OpenVideoPoker();
			Assert.Equal("ROYAL FLUSH", Hand(0, "_10_SPADES", "JACK_SPADES", "QUEEN_SPADES", "KING_SPADES", "ACE_SPADES"));
			Assert.Equal("STRAIGHT FLUSH", Hand(0, "_9_HEARTS", "_10_HEARTS", "JACK_HEARTS", "QUEEN_HEARTS", "KING_HEARTS"));
			Assert.Equal("STRAIGHT FLUSH", Hand(0, "ACE_HEARTS", "_2_HEARTS", "_3_HEARTS", "_4_HEARTS", "_5_HEARTS"));
			Assert.Equal("STRAIGHT", Hand(0, "ACE_CLUBS", "_2_HEARTS", "_3_SPADES", "_4_HEARTS", "_5_DIAMONDS"));
			// Ranks do not wrap from king through ace to two, so Q-K-A-2-3 pays nothing.
			Assert.Equal("", Hand(0, "QUEEN_CLUBS", "KING_HEARTS", "ACE_SPADES", "_2_HEARTS", "_3_DIAMONDS"));
			Assert.Equal("FULL HOUSE", Hand(0, "KING_CLUBS", "KING_HEARTS", "KING_SPADES", "_3_HEARTS", "_3_DIAMONDS"));
			Assert.Equal("TWO PAIR", Hand(0, "JACK_CLUBS", "JACK_HEARTS", "_3_SPADES", "_3_HEARTS", "_9_DIAMONDS"));
			Assert.Equal("JACKS OR BETTER", Hand(0, "JACK_CLUBS", "JACK_HEARTS", "_3_SPADES", "_5_HEARTS", "_9_DIAMONDS"));
			// A pair below jacks pays nothing.
			Assert.Equal("", Hand(0, "_10_CLUBS", "_10_HEARTS", "_3_SPADES", "_5_HEARTS", "_9_DIAMONDS"));

			Assert.Equal("FOUR DEUCES", Hand(1, "_2_CLUBS", "_2_HEARTS", "_2_SPADES", "_2_DIAMONDS", "_5_DIAMONDS"));
			// Four deuces rank the same whatever the fifth card.
			Assert.Equal("FOUR DEUCES", Hand(1, "_2_CLUBS", "_2_HEARTS", "_2_SPADES", "_2_DIAMONDS", "_10_HEARTS"));
			Assert.Equal("ROYAL FLUSH", Hand(1, "_10_HEARTS", "JACK_HEARTS", "QUEEN_HEARTS", "KING_HEARTS", "ACE_HEARTS"));
			// A deuce standing in for the ace makes a wild royal, named apart from the natural
			// one.
			Assert.Equal("WILD ROYAL FLUSH", Hand(1, "_2_CLUBS", "_10_HEARTS", "JACK_HEARTS", "QUEEN_HEARTS", "KING_HEARTS"));
			Assert.Equal("5 OF A KIND", Hand(1, "_2_CLUBS", "_2_HEARTS", "KING_SPADES", "KING_HEARTS", "KING_DIAMONDS"));
			Assert.Equal("4 OF A KIND", Hand(1, "_2_CLUBS", "_7_HEARTS", "_7_SPADES", "_7_DIAMONDS", "KING_DIAMONDS"));
			Assert.Equal("STRAIGHT", Hand(1, "_2_CLUBS", "ACE_HEARTS", "_3_SPADES", "_4_HEARTS", "_5_DIAMONDS"));
			Assert.Equal("3 OF A KIND", Hand(1, "_2_CLUBS", "_7_HEARTS", "_7_SPADES", "_9_HEARTS", "KING_DIAMONDS"));
			// two wilds fill a two-rank gap, or stand below an ace-high run
			Assert.Equal("STRAIGHT", Hand(1, "_2_CLUBS", "_2_HEARTS", "_5_SPADES", "_8_HEARTS", "_9_DIAMONDS"));
			Assert.Equal("STRAIGHT FLUSH", Hand(1, "_2_CLUBS", "_2_HEARTS", "_5_SPADES", "_8_SPADES", "_9_SPADES"));
			// The wilds stand for 10 and jack below Q-K-A; mixed suits keep it a straight.
			Assert.Equal("STRAIGHT", Hand(1, "_2_CLUBS", "_2_HEARTS", "QUEEN_SPADES", "KING_HEARTS", "ACE_DIAMONDS"));
			// Without a deuce a lone pair pays nothing in Deuces Wild.
			Assert.Equal("", Hand(1, "_3_CLUBS", "_7_HEARTS", "_7_SPADES", "_9_HEARTS", "KING_DIAMONDS"));

			Assert.Equal("4 ACES", Hand(2, "ACE_CLUBS", "ACE_HEARTS", "ACE_SPADES", "ACE_DIAMONDS", "KING_DIAMONDS"));
			// Bonus Poker names four of a kind by rank: threes fall in the 2s to 4s band, nines in
			// 5s to kings.
			Assert.Equal("4 2S-4S", Hand(2, "_3_CLUBS", "_3_HEARTS", "_3_SPADES", "_3_DIAMONDS", "KING_DIAMONDS"));
			Assert.Equal("4 5S-KS", Hand(2, "_9_CLUBS", "_9_HEARTS", "_9_SPADES", "_9_DIAMONDS", "KING_DIAMONDS"));
			Assert.Equal(exceptions, Engine.ExceptionCount);
		}
	}
}
