using System;
using System.Collections.Generic;
using System.Reflection;
using Casino_BlackJack;
using Host;
using UnityEngine;
using Xunit;

namespace Casino.Tests
{
	/// <summary>
	/// The blackjack table, from the lobby's BlackJack button: betting, hands by the rules, payouts
	/// into the balance, going broke, the bonus wheel and leaving. Shoes are made from a seed
	/// (UnityEngine.Random.InitState, then the game's own debug ShuffleCards) so hands repeat.
	/// </summary>
	public class BlackJackTests : GameTest
	{
		const string T = "BlackJackTable(Clone)";
		const string UI = T + "/BottomUI";
		const string Deal = UI + "/ButtonDeal", Clear = UI + "/ButtonClear", Hit = UI + "/ButtonHit", Stand = UI + "/ButtonStand";
		const string Double = UI + "/ButtonDouble", Split = UI + "/ButtonSplit", Continue = UI + "/ButtonContinue";
		const string Hand0 = T + "/Cards/PlayerHands/PlayerHand0", Hand1 = T + "/Cards/PlayerHands/PlayerHand1";
		const string Dealer = T + "/Cards/DealerHand/Total/Value", TotalBet = T + "/BetChips/TotalBet/Value";
		const string Home = "PersistentObjects(Clone)/HudOverlay/LobbyButton";

		static string Chip(int value)
		{
			return UI + "/BetList/Chip" + value;
		}

		static int Balance
		{
			get { return BackendFactory.GetBackendInstance().GetCurrentBalance(); }
		}

		// the hands that the table counts for the next Session analytics event
		static int HandsCounted
		{
			get { return (int)typeof(BJLobbyController).GetField("handTotal", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
		}

		/// <summary>From the start to the lobby, then the lobby's BlackJack button, until the table takes bets.</summary>
		static void OpenTable(int chips = 0)
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "5");
			Player.StartToLobby();
			if (chips > 0)
			{
				// a player who has this many chips left
				BackendFactory.GetBackendInstance().AddBalance(chips - Balance);
			}
			foreach (SceneLobbyButton button in UnityEngine.Object.FindObjectsOfType<SceneLobbyButton>())
			{
				if (button.sceneName == "BlackJack")
				{
					Tap(Player.PathOf(button.transform));
					break;
				}
			}
			Player.FramesUntil(() => Player.Visible(Deal) || Player.Visible(T + "/FreeChipsDialog"), "the blackjack table");
		}

		/// <summary>Waits until the button can be tapped, then taps it.</summary>
		static void Tap(string path)
		{
			Player.FramesUntil(() => Player.Visible(path) && (Host.Game.Find(path).GetComponent<tk2dUIItem>() == null || Host.Game.Find(path).GetComponent<tk2dUIItem>().enabled), path);
			Player.Click(path);
		}

		/// <summary>The next hands come from a shoe shuffled from this seed.</summary>
		static void Shoe(int seed)
		{
			UnityEngine.Random.InitState(seed);
			GameplayController.Instance.ShuffleCards(false);
		}

		static void WaitForContinue()
		{
			Player.FramesUntil(() => Player.Visible(Continue), "the hand's end");
			Player.Wait(1f);
		}

		/// <summary>Continue, then betting again once the old cards have left the table.</summary>
		static void NextHand()
		{
			Tap(Continue);
			Player.FramesUntil(() => Player.Visible(Deal), "betting again");
			Player.Wait(0.5f);
		}

		static bool Shows(string hand, string result)
		{
			return Player.Visible(hand + "/Result/" + result + "(Clone)");
		}

		[Fact]
		public void OpenATable()
		{
			OpenTable();
			Assert.Equal("6 DECKS", Player.Text(T + "/Felt/6 Decks/DeckName"));
			Assert.Equal("MIN BET: 5", Player.Text(T + "/Felt/6 Decks/MinBetAmount"));
			// the felt's pattern and spotlight each take their own colour of the variant
			Assert.NotEqual(Host.Game.Find(T + "/Felt/6 Decks/BackgroundPattern").GetComponent<tk2dSprite>().color, Host.Game.Find(T + "/Felt/6 Decks/BackgroundSpotlight").GetComponent<tk2dSprite>().color);
			foreach (int chip in new[] { 5, 25, 100, 500, 1000 })
				Assert.True(Player.Visible(Chip(chip)), "chip " + chip);
			Assert.Null(Host.Game.Find(Chip(5000)));
			Assert.False(Player.Visible(Hit) || Player.Visible(Stand) || Player.Visible(Clear) || Player.Visible(Continue));
			Assert.Equal(Balance.ToString("#,##0"), Player.Text(T + "/Balance"));

			// the table list opens another variant in place of this one
			Tap("BlackJack/TablesButton");
			Tap("BlackJack/TableSelect/SingleDeck");
			Player.Frames(2);
			Assert.Equal("1 DECK", Player.Text(T + "/Felt/1 Deck/DeckName"));
			Assert.True(Player.Visible(Chip(5000)));
			Assert.Null(Host.Game.Find(Chip(5)));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BetClearAndRefuseBeyondTheBalance()
		{
			OpenTable(120);
			Assert.False(Host.Game.Find(Chip(500)).GetComponent<tk2dUIItem>().enabled);
			Tap(Chip(25));
			Tap(Chip(5));
			Assert.Equal("30", Player.Text(TotalBet));
			Assert.Equal(90, Balance);
			Tap(Clear);
			Player.Frames(30);
			Assert.False(Player.Visible(TotalBet));
			Assert.Equal(120, Balance);
			Tap(Chip(100));
			Tap(Chip(25));
			Player.Frames(30);
			Assert.Equal("100", Player.Text(TotalBet));
			Assert.Equal(20, Balance);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void PlayAHand()
		{
			OpenTable();
			int start = Balance;
			Shoe(100); // player 7 4 against the dealer's 2 (9); then 9, 2, Q
			// a layout for three play buttons, the third being Double or Split
			Host.Game.Find(UI).GetComponent<BottomUI>().ButtonRuntimePositions = new[] { new ButtonPositions { buttonCount = 3, buttonNames = new[] { "ButtonHit", "ButtonStand", "?" }, buttonPositions = new[] { new Vector2(-200f, 0f), Vector2.zero, new Vector2(200f, 0f) } } };
			Tap(Chip(100));
			Tap(Deal);
			Tap(Hit);
			// Hit, Stand and Double (no split) took that layout
			Assert.Equal(new Vector2(200f, 0f), Host.Game.Find(Double).GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels);
			Player.FramesUntil(() => Player.Text(Hand0 + "/Total/Value") == "20", "the hit card");
			Tap(Stand);
			WaitForContinue();
			Assert.Equal("23", Player.Text(Dealer));
			Assert.True(Shows(Hand0, "Win"));
			Assert.Equal(start + 100, Balance);

			// Continue keeps the bet for the next hand
			Tap(Continue);
			Player.FramesUntil(() => Player.Visible(Deal), "betting again");
			Assert.Equal("100", Player.Text(TotalBet));
			Assert.Equal(start, Balance);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void DoubleSplitInsuranceBlackjackAndTheDealersDraw()
		{
			OpenTable();
			int balance = Balance;
			Tap(Chip(100));

			Shoe(213); // player 3 7 doubles onto K (20); dealer 3 10 draws K (23)
			Tap(Deal);
			Tap(Double);
			WaitForContinue();
			Assert.True(Shows(Hand0, "Win"));
			Assert.Equal(balance += 200, Balance);
			NextHand();

			Shoe(153); // J 10 split: J J and 10 J stand on 20; dealer 8 6 draws 10 (24)
			Tap(Deal);
			Tap(Split);
			Tap(Stand);
			Tap(Stand);
			WaitForContinue();
			Assert.True(Shows(Hand0, "Win") && Shows(Hand1, "Win"));
			Assert.Equal(balance += 200, Balance);
			NextHand();

			Shoe(4); // the dealer's ace up: insured, and the dealer has blackjack (A J)
			Tap(Deal);
			Tap(T + "/InsuranceDialog/ButtonInsure");
			WaitForContinue();
			Assert.True(Shows(Hand0, "Insured"));
			Assert.Equal(balance, Balance);
			NextHand();

			Shoe(29); // player 10 A against the dealer's 7: blackjack pays 3 to 2
			Tap(Deal);
			WaitForContinue();
			Assert.True(Shows(Hand0, "Blackjack"));
			Assert.Equal(balance += 150, Balance);
			NextHand();

			Shoe(2); // player 8 2 hits 10 (20); the dealer's 4 9 draws 2, then 6 to 21
			Tap(Deal);
			Tap(Hit);
			Player.FramesUntil(() => Player.Text(Hand0 + "/Total/Value") == "20", "the hit card");
			Tap(Stand);
			WaitForContinue();
			Assert.Equal("21", Player.Text(Dealer));
			Assert.True(Shows(Hand0, "Lose"));
			Assert.Equal(balance -= 100, Balance);
			NextHand();

			// five 25s and a 5, insured with two 25s and three 5s, lose: the dealer takes five 25s
			// and one 5, the rest stays as the 65 of insurance
			Tap(Clear);
			for (int i = 0; i < 5; i++)
				Tap(Chip(25));
			Tap(Chip(5));
			Shoe(1); // player K 4 against the dealer's A 9
			Tap(Deal);
			Tap(T + "/InsuranceDialog/ButtonInsure");
			Tap(Stand);
			WaitForContinue();
			Assert.True(Shows(Hand0, "Lose"));
			Assert.Equal(balance -= 195, Balance);
			int fivesTaken = 0;
			foreach (Transform chip in Host.Game.Find(T + "/BetChips/ChipPool").transform)
				if (chip.name == "BetChip5(Clone)" && Math.Abs(chip.position.y - 400f) < 1f)
					fivesTaken++;
			Assert.Equal(1, fivesTaken);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheShoeIsShuffledWhenItRunsLow()
		{
			OpenTable();
			Tap(Chip(5));
			Tap(Deal);
			Tap(Stand);
			WaitForContinue();
			// the debug Deal Card button draws the six-deck shoe down below a quarter
			for (int i = 0; i < 240; i++)
				Player.Send(UI, "PressDealCard");
			Tap(Continue);
			Player.FramesUntil(() => Player.Visible(T + "/Cards/ShuffleInfo"), "the shuffle");
			// after the decks spread and the first pass, the six cards sit on six different decks
			Player.Wait(1.5f);
			HashSet<int> decks = new HashSet<int>();
			foreach (Transform card in Host.Game.Find(T + "/Cards/ShuffledCards").transform)
				decks.Add((int)Math.Round(card.position.x / 150f - 0.5f));
			Assert.Equal(6, decks.Count);
			Player.FramesUntil(() => Player.Visible(Deal), "betting after the shuffle");
			Assert.False(Player.Visible(T + "/Cards/ShuffleInfo"));
			Assert.Equal("5", Player.Text(TotalBet));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void ScoringAndTheShownTotal()
		{
			Func<Symbols[], HandData> hand = symbols =>
			{
				HandData h = new HandData();
				foreach (Symbols s in symbols)
					h.cards.Add(new Casino_BlackJack.CardData(Suits.SPADES, s));
				return h;
			};
			HandData soft = hand(new[] { Symbols.Symbol_A, Symbols.Symbol_6 });
			Assert.Equal(17, soft.GetValue());
			Assert.Equal("7/17", soft.GetValuesText());
			HandData aces = hand(new[] { Symbols.Symbol_A, Symbols.Symbol_A, Symbols.Symbol_9 });
			Assert.Equal(21, aces.GetValue());
			Assert.Equal("21", aces.GetValuesText());
			HandData hard = hand(new[] { Symbols.Symbol_A, Symbols.Symbol_6, Symbols.Symbol_K });
			Assert.Equal(17, hard.GetValue());
			Assert.False(hard.IsBusted());
			Assert.True(hand(new[] { Symbols.Symbol_K, Symbols.Symbol_Q, Symbols.Symbol_2 }).IsBusted());
			HandData natural = hand(new[] { Symbols.Symbol_A, Symbols.Symbol_J });
			Assert.True(natural.IsBlackjack());
			natural.isSplit = true;
			Assert.False(natural.IsBlackjack());
			Assert.False(hand(new[] { Symbols.Symbol_7, Symbols.Symbol_7, Symbols.Symbol_7 }).IsBlackjack());
			// the dealer's face-down card is left out of the shown total
			HandData dealer = hand(new[] { Symbols.Symbol_9, Symbols.Symbol_A });
			dealer.cards[1].isVisible = false;
			Assert.Equal("9", dealer.GetValuesText());
		}

		[Fact]
		public void OutOfChips()
		{
			OpenTable(100);
			Shoe(21); // player 5 4 hits 8, then J: bust
			Tap(Chip(100));
			Tap(Deal);
			Tap(Hit);
			Player.FramesUntil(() => Player.Text(Hand0 + "/Total/Value") == "17", "the first hit");
			Tap(Hit);
			WaitForContinue();
			Assert.True(Shows(Hand0, "Bust"));
			string log = Player.Logged(() =>
			{
				Tap(Continue);
				Player.FramesUntil(() => Player.Visible(T + "/FreeChipsDialog"), "the free-chips dialog");
			});
			Assert.Equal(0, Balance);
			Assert.False(Player.Visible(UI));
			// RebuyManager's check logs the bust-out
			Assert.Contains("bustout", log);

			// GET CHIPS opens the chip store; NO THANKS closes the offer and gives the table back
			Tap(T + "/FreeChipsDialog/Btn_winfreechips");
			Player.Frames(30);
			Assert.True(PersistentObjects.Instance.GetIAPDialog().IsStoreShowing());
			PersistentObjects.Instance.GetIAPDialog().HideIAPDialog();
			// chips come back (the game's deposit); after NO THANKS the table takes a bet and deals
			SlotCredits.depositCredits(100);
			Tap(T + "/FreeChipsDialog/Btn_close");
			Player.Frames(30);
			Assert.False(Player.Visible(T + "/FreeChipsDialog"));
			Assert.False(Player.Visible(Continue) || Player.Visible(Hit));
			Tap(Chip(100));
			Tap(Deal);
			Player.FramesUntil(() => Player.Visible(Hit) || Player.Visible(Continue), "the hand dealt");
			Assert.Equal(0, Balance);
			Assert.Equal(0, Engine.ExceptionCount);
		}
		/// <summary>Ten hands (each 7 4 against 2 9, standing), then the house ad.</summary>
		static void PlayTenHands()
		{
			Tap(Chip(100));
			for (int i = 0; i < 10; i++)
			{
				Shoe(100);
				Tap(Deal);
				Tap(Stand);
				WaitForContinue();
				NextHand();
			}
		}

		[Fact]
		public void TheBonusWheelAfterTheHouseAd()
		{
			OpenTable();
			PlayTenHands();
			Tap("LocalAd(Clone)/CloseButton");
			Player.Frames(2);
			Assert.False(Player.Visible(UI));
			int before = Balance;
			Tap(T + "/BonusWheel/TapToSpin");
			Player.FramesUntil(() => Player.Text(T + "/BonusWheel/TotalBonusAmount/Amount") != "", "the award");
			int prize = int.Parse(Player.Text(T + "/BonusWheel/TotalBonusAmount/Amount").Replace(",", ""));
			Assert.Contains(prize, new[] { 100, 250, 500, 1000 });
			Assert.Equal(before, Balance);
			// the award is paid when the wheel goes, and the table comes back
			Player.FramesUntil(() => Player.Visible(UI), "the table after the wheel");
			Assert.Equal(before + prize, Balance);
			Assert.Null(Host.Game.Find("LocalAd(Clone)"));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void TheWheelStopsOnThePrizeItPays()
		{
			OpenTable();
			GameplayController.Instance.TestWheel(); // the debug wheel button
			Player.FramesUntil(() => Player.Visible(T + "/BonusWheel/TapToSpin"), "the wheel");
			// a spin that outlasts the 20-second stop
			BlackjackWheelSpinModel.ConfigKey = Scenes.WheelConfig.Replace("\"duration\":1000,\"speed\":720", "\"duration\":25000,\"speed\":135.5");
			Player.Frames(2);
			Tap(T + "/BonusWheel/TapToSpin");
			Player.FramesUntil(() => Player.Text(T + "/BonusWheel/TotalBonusAmount/Amount") != "", "the award", 2000);
			string lit = null;
			foreach (BlackjackSpinWheelWedgeMediator wedge in UnityEngine.Object.FindObjectsOfType<BlackjackSpinWheelWedgeMediator>())
				if (wedge.transform.Find("Prize").GetComponent<TMPro.TextMeshPro>().color == Color.white)
					lit = wedge.transform.Find("Prize").GetComponent<TMPro.TextMeshPro>().text.Replace("\n", "");
			Assert.Equal(Player.Text(T + "/BonusWheel/TotalBonusAmount/Amount").Replace(",", ""), lit);

			// the next wheel (the variant's own config again) turns its own two-second spin only,
			// none of the stopped one's (about 4 s to the prize paid)
			Player.FramesUntil(() => Player.Visible(UI), "the table after the wheel");
			GameplayController.Instance.TestWheel();
			Player.FramesUntil(() => Player.Visible(T + "/BonusWheel/TapToSpin"), "the next wheel");
			int before = Balance;
			Tap(T + "/BonusWheel/TapToSpin");
			Player.FramesUntil(() => Balance > before, "the next prize", 400);

			// any peg of the winning wedge can be the stop (two per wedge here)
			List<BlackjackSpinWheelWedgeMediator> wedges = new List<BlackjackSpinWheelWedgeMediator>(UnityEngine.Object.FindObjectsOfType<BlackjackSpinWheelWedgeMediator>());
			wedges.Sort((a, b) => a.index.CompareTo(b.index));
			HashSet<bool> halves = new HashSet<bool>();
			for (int i = 0; i < 40; i++)
			{
				BlackjackWheelSpinModel.BlackjackSpinResult result = new BlackjackWheelSpinModel.BlackjackSpinResult { WinIndex = 0 };
				result.SetFinalRotation(wedges);
				halves.Add(result.FinalRotation > wedges[0].RotationAroundWheel);
			}
			Assert.Equal(2, halves.Count);

			// a config with no animation entry is still read
			BlackjackWheelSpinModel.ConfigKey = System.Text.RegularExpressions.Regex.Replace(Scenes.WheelConfig, "\"animation\":\\[.*?\\],", "").Replace("\"chipAward\":1000", "\"chipAward\":2000");
			Assert.Equal(2000, BlackjackWheelSpinModel.WheelData.Wedges[3].ChipAward);
		}

		[Fact]
		public void LeavingAsksWhileMoneyIsInPlay()
		{
			OpenTable();
			Shoe(100);
			Tap(Chip(25));
			Tap(Deal);
			Tap(Stand);
			WaitForContinue();
			NextHand();
			Tap(Home);
			Assert.True(Player.Visible(Home + "/ConfirmDialog"));
			Tap(Home + "/ConfirmDialog/StayButton");
			Player.Frames(30);
			Assert.False(Player.Visible(Home + "/ConfirmDialog"));
			Tap(Clear);
			// the hand is counted for the session; a pause reports the count and starts it again
			Assert.Equal(1, HandsCounted);
			Player.Command("pause");
			Player.Command("resume");
			Assert.Equal(0, HandsCounted);
			Tap(Home);
			Player.FramesUntil(() => Player.InLobby, "the lobby");
			Assert.Null(Host.Game.Find(T));
			Assert.Equal(0, Engine.ExceptionCount);
		}
	}
}
