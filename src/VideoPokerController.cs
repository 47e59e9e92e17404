using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays video poker: Deal takes the bet from the player's chips and deals five cards, the player
/// holds cards, Deal again (the draw) replaces the others, the best hand of the variant's pay table
/// is paid into the chips, and after a win the player may stake it on the hi-lo double-up
/// (HiLoModeController). It joins the UI's buttons to the rules, deck, cards and hi-lo game.
/// </summary>
public class VideoPokerController : MonoBehaviour
{
	/// <summary>
	/// WAITINGFORDEAL: between hands, nothing at stake. WAITINGFORCARDS: cards are being dealt.
	/// FIRSTDEAL: five cards dealt, the player holds. SECONDDEAL: the draw is under way. FINISHDEAL:
	/// the hand won and was paid; the double-up is on offer or in play.
	/// </summary>
	public enum GameState
	{
		WAITINGFORDEAL, FIRSTDEAL, SECONDDEAL, WAITINGFORCARDS, FINISHDEAL
	}

	public UIController UIController;
	public CardViewController CardViewController;
	public DeckController DeckController;
	public RulesDataController RulesDataController;
	public CardAnimationController CardAnimationController;
	public CardComboController CardComboController;
	public HiLoModeController HiLoController;

	/// <summary>
	/// The win of the last hand; in the hi-lo game, the amount at stake.
	/// </summary>
	[System.NonSerialized]
	protected int currentWinnings;

	private GameState currentGameState;
	private bool rulesLoaded;
	private bool hiLoPlaying;
	private int shownBalance = -1;
	private readonly List<int> allCards = new List<int> { 0, 1, 2, 3, 4 };

	public GameState CurrentGameState
	{
		get { return currentGameState; }
		protected set
		{
			currentGameState = value;
			UIController.ChangeDealButtonState(currentGameState);
			UIController.ChangeBetButtonsState(currentGameState);
		}
	}

	protected virtual void Start()
	{
		UIController.SetButtonCards(CardViewController.returnCardButtons(HiLoController.HighLowCheck));
		UIController.EnableAllButtonsCards(false);
		CurrentGameState = GameState.WAITINGFORDEAL;
		RulesDataController.LoadConfig();
	}

	protected virtual void OnEnable()
	{
		UIController.Button_Click_IncreaseBet_Event += IncreaseBet;
		UIController.Button_Click_DecraseBet_Event += DecreaseBet;
		UIController.Button_Click_MaximizeBet_Event += MaximizeBet;
		UIController.Button_Click_Deal_Event += Deal;
		UIController.Button_Click_Rule_Event += ChooseRule;
		UIController.Button_Click_OutOfChips_Event += HasChipsForBet;
		UIController.Button_Click_TestHiLoGame_Event += PlayHiLo;
		UIController.OnGetStateEvent += GetState;
		UIController.GameToLobbyCallback += LeaveHand;
		RulesDataController.UpdateAmount += UIController.UpdateBetAmount;
		RulesDataController.UpdateBetRow += UIController.SetupCurrentMultiplier;
		RulesDataController.UpdateBetMultiplier += BetChanged;
		RulesDataController.LoadCallback += RulesLoaded;
		DeckController.heldCardsCallback += UIController.UpdateDealButtonText;
		CardViewController.HoldCardEvent += HoldCard;
	}

	protected virtual void OnDisable()
	{
		UIController.Button_Click_IncreaseBet_Event -= IncreaseBet;
		UIController.Button_Click_DecraseBet_Event -= DecreaseBet;
		UIController.Button_Click_MaximizeBet_Event -= MaximizeBet;
		UIController.Button_Click_Deal_Event -= Deal;
		UIController.Button_Click_Rule_Event -= ChooseRule;
		UIController.Button_Click_OutOfChips_Event -= HasChipsForBet;
		UIController.Button_Click_TestHiLoGame_Event -= PlayHiLo;
		UIController.OnGetStateEvent -= GetState;
		UIController.GameToLobbyCallback -= LeaveHand;
		RulesDataController.UpdateAmount -= UIController.UpdateBetAmount;
		RulesDataController.UpdateBetRow -= UIController.SetupCurrentMultiplier;
		RulesDataController.UpdateBetMultiplier -= BetChanged;
		RulesDataController.LoadCallback -= RulesLoaded;
		DeckController.heldCardsCallback -= UIController.UpdateDealButtonText;
		CardViewController.HoldCardEvent -= HoldCard;
	}

	/// <summary>
	/// Keeps the balance label on the player's chips, whatever changed them.
	/// </summary>
	void Update()
	{
		int balance = BackendFactory.GetBackendInstance().GetCurrentBalance();
		if (balance != shownBalance)
		{
			shownBalance = balance;
			UIController.SetBalanceString(LabelComboView.processNumber(balance));
		}
	}

	/// <summary>
	/// Sets up the current variant (GameCoreData.currentVariantIndex): its deck, card backs, combo
	/// detection, pay table, logo and help text. Only shared controllers are touched, since the hi-lo
	/// game calls this to restore the variant after its own deck.
	/// </summary>
	protected virtual void ReloadGameRules()
	{
		RulesDataController.SetCurrentVariant();
		RulesData rules = RulesDataController.CurrentRules;
		DeckController.InitDecks(rules.DeckRules);
		CardViewController.Init();
		CardViewController.SetCardData(DeckController.GameDeck);
		CardComboController.SetRules(rules);
		UIController.SetupComboTexts(rules);
		UIController.UpdateRuleVariant(rules.RuleName);
		UIController.SetupHowToPlayText(rules.HowToPlayText);
		UIController.InitWinningHands();
	}

	#region UI events

	void RulesLoaded(int startBalance)
	{
		// The casino keeps the player's chips, so the variants' starting balance is not used.
		rulesLoaded = true;
		ReloadGameRules();
	}

	void ChooseRule(params object[] args)
	{
		GameCoreData.currentVariantIndex = (int)args[0];
		if (rulesLoaded)
		{
			ReloadGameRules();
		}
	}

	bool BetCanChange()
	{
		return !hiLoPlaying && (CurrentGameState == GameState.WAITINGFORDEAL || CurrentGameState == GameState.FINISHDEAL);
	}

	bool Affordable(int betStep)
	{
		return RulesDataController.CurrentRules.BaseWagers.GetBetValue(betStep) <= BackendFactory.GetBackendInstance().GetCurrentBalance();
	}

	void IncreaseBet()
	{
		if (!BetCanChange())
			return;
		if (!Affordable(Mathf.Min(RulesDataController.CurrentRules.CurrentBet + 1, RulesData.MAXBET)))
		{
			UIController.ChangeBetText(true);
			return;
		}
		RulesDataController.IncreaseBet();
	}

	void DecreaseBet()
	{
		if (!BetCanChange())
			return;
		RulesDataController.DecreaseBet();
	}

	void MaximizeBet()
	{
		if (!BetCanChange())
			return;
		if (!Affordable(RulesData.MAXBET))
		{
			UIController.ChangeBetText(true);
			return;
		}
		RulesDataController.MaximizeBet();
	}

	void BetChanged(int betStep, bool max)
	{
		UIController.ChangeBetText(!Affordable(betStep));
	}

	bool HasChipsForBet()
	{
		return Affordable(0);
	}

	void GetState(out GameState state)
	{
		state = CurrentGameState;
	}

	/// <summary>
	/// The rule panel is shown or closed: a hand that is held or on offer is given up.
	/// </summary>
	void LeaveHand()
	{
		if (CurrentGameState == GameState.FIRSTDEAL || CurrentGameState == GameState.FINISHDEAL)
		{
			UIController.ShowDoubleOrNothing(false);
			UIController.EnableAllButtonsCards(false);
			UIController.ResetLastCombo();
			CardViewController.SetInitState();
			CurrentGameState = GameState.WAITINGFORDEAL;
		}
	}

	void HoldCard(int index, out bool state)
	{
		if (CurrentGameState == GameState.FIRSTDEAL)
		{
			DeckController.SwitchCardState(index, out state);
		}
		else
		{
			state = false;
		}
	}

	void Deal()
	{
		if (!rulesLoaded || hiLoPlaying)
			return;
		switch (CurrentGameState)
		{
			case GameState.WAITINGFORDEAL:
			case GameState.FINISHDEAL:
				FirstDeal();
				break;
			case GameState.FIRSTDEAL:
				CurrentGameState = GameState.SECONDDEAL;
				Draw();
				break;
		}
	}

	#endregion

	#region Hand

	/// <summary>
	/// Takes the bet and deals five new cards; a bet beyond the balance is refused, and with less
	/// than the smallest bet the out-of-chips screen shows.
	/// </summary>
	protected void FirstDeal()
	{
		RulesData rules = RulesDataController.CurrentRules;
		int bet = rules.BaseWagers.GetBetValue(rules.CurrentBet);
		if (!Affordable(rules.CurrentBet))
		{
			if (!Affordable(0))
			{
				UIController.ShowBustScreen(true);
			}
			else
			{
				UIController.ChangeBetText(true);
			}
			return;
		}
		BackendFactory.GetBackendInstance().SubtractBalance(bet);
		currentWinnings = 0;

		UIController.ChangeBetText(false);
		UIController.ShowDoubleOrNothing(false);
		UIController.ResetLastCombo();
		UIController.SetWinningHandInfo(string.Empty, false);
		UIController.EnableAllButtonsCards(false);
		CardViewController.SetInitState();
		DeckController.PrepareCards(rules.GoldCardsRules[GameCoreData.currentVariantIndex]);

		CurrentGameState = GameState.WAITINGFORCARDS;
		CardAnimationController.DealCards(allCards, ShowCard, () =>
		{
			CurrentGameState = GameState.FIRSTDEAL;
			UIController.EnableAllButtonsCards(true);
			// As on the machines, the pay table shows the hand that was dealt.
			FindHand();
		});
	}

	/// <summary>
	/// Replaces every card that is not held and settles the hand.
	/// </summary>
	protected void Draw()
	{
		UIController.EnableAllButtonsCards(false);
		UIController.ResetLastCombo();
		UIController.SetWinningHandInfo(string.Empty, false);
		DeckController.PrepareCardsForDraw();
		List<int> replaced = new List<int>();
		for (int i = 0; i < DeckController.CurrentCards.Count; i++)
		{
			if (!DeckController.CurrentCards[i].wasHold)
			{
				DeckController.ChangeTheCard(i);
				CardViewController.SetSpriteBack(i);
				replaced.Add(i);
			}
		}
		CurrentGameState = GameState.WAITINGFORCARDS;
		CardAnimationController.DealCards(replaced, ShowCard, FinishHand);
	}

	/// <summary>
	/// Pays the hand: the row's odds at the bet step times the bet, tripled when the hand holds a
	/// gold card. A win is offered for the double-up.
	/// </summary>
	protected void FinishHand()
	{
		RulesData rules = RulesDataController.CurrentRules;
		CardComboTypeData hand = FindHand();
		int win = hand == null ? 0 : hand.Payout.GetBetValue(rules.CurrentBet) * rules.BaseWagers.GetBetValue(rules.CurrentBet);
		for (int i = 0; i < DeckController.CurrentCards.Count; i++)
		{
			CardViewController.ResetHeldText(i);
		}
		if (win > 0)
		{
			bool goldCard = false;
			for (int i = 0; i < DeckController.CurrentCards.Count; i++)
			{
				if (DeckController.CurrentCards[i].IsGoldenCard)
				{
					goldCard = true;
					CardViewController.Show3xBonus(i);
				}
				if (hand.ComboType == Hands.FOUR_ACESOREIGHTS && (DeckController.CurrentCards[i].CardValue == Value.ACE || DeckController.CurrentCards[i].CardValue == Value._8))
				{
					CardViewController.ShowAcesOrEights(i);
				}
			}
			if (goldCard)
			{
				win *= GameCoreData.GOLDCARDMULTIPLIER;
			}
			currentWinnings = win;
			BackendFactory.GetBackendInstance().AddBalance(win, UIController.ChipStartPoint);
			UIController.SetWinningHandInfo((hand.BasicName != string.Empty ? hand.BasicName : hand.Name) + " " + GameCoreData.WINEQUALKEY + LabelComboView.processNumber(win), true);
			VideoPokerSoundController.Instance.PlaySound("handWin");
			UIController.PayoutWinningAmountFromDeal();
			UIController.ShowDoubleOrNothing(true);
			CurrentGameState = GameState.FINISHDEAL;
		}
		else
		{
			currentWinnings = 0;
			VideoPokerSoundController.Instance.PlaySound("handlose");
			CurrentGameState = GameState.WAITINGFORDEAL;
		}
	}

	/// <summary>
	/// Names the best hand of the current cards and lights its pay table row at the bet step; null
	/// when the cards make no paying hand.
	/// </summary>
	protected CardComboTypeData FindHand()
	{
		CardComboController.SetComboCards(DeckController.CurrentCards.ToArray());
		CardComboController.Reset();
		CardComboController.DetectCombo();
		CardComboTypeData hand = CardComboController.CurrentCombo().ComboType;
		if (hand == null || hand.Payout.GetBetValue(RulesDataController.CurrentRules.CurrentBet) == 0)
			return null;
		UIController.ColorTheResultCombo(RulesDataController.GetIndexOfCombo(hand), RulesDataController.CurrentRules.CurrentBet);
		return hand;
	}

	protected void ShowCard(int index)
	{
		CardData card = DeckController.CurrentCards[index];
		CardViewController.SetSprite(index, CardViewController.ReturnSprite(card));
		if (card.CardSuit == Suit.JOKERWILD)
		{
			CardViewController.ShowWild(index);
		}
	}

	#endregion

	#region Hi-lo

	/// <summary>
	/// args[0] true: the double-up starts with the last win at stake (taken back from the chips it
	/// was paid into), or plays its next round. args[0] false: it ends and pays what it holds;
	/// args[1] HILOState.FINISHIMMEDIATELY gives the stake up.
	/// </summary>
	void PlayHiLo(params object[] args)
	{
		if ((bool)args[0])
		{
			if (!hiLoPlaying)
			{
				if (CurrentGameState != GameState.FINISHDEAL || currentWinnings <= 0)
					return;
				hiLoPlaying = true;
				BackendFactory.GetBackendInstance().SubtractBalance(currentWinnings);
				HiLoController.currentWinnings = currentWinnings;
				currentWinnings = 0;
				CardViewController.HoldCardEvent -= HoldCard;
				UIController.ResetLastCombo();
				UIController.SetWinningHandInfo(string.Empty, false);
				UIController.EnableAllButtonsCards(false);
				UIController.FadeOUTHUD(true);
				UIController.ShowVPMainElements(false);
				UIController.ShowHILOMainElements(true);
			}
			HiLoController.StartGame();
		}
		else if (hiLoPlaying)
		{
			bool immediately = args.Length > 1 && (HiLoModeController.HILOState)args[1] == HiLoModeController.HILOState.FINISHIMMEDIATELY;
			if (immediately)
			{
				HiLoController.CurrentGameState = HiLoModeController.HILOState.FINISHIMMEDIATELY;
			}
			HiLoController.EndGame();
			if (immediately)
			{
				// The hi-lo game leaves the poker elements hidden when it is cut short.
				UIController.ShowVPMainElements(true);
			}
			hiLoPlaying = false;
			CardViewController.HoldCardEvent += HoldCard;
			CurrentGameState = GameState.WAITINGFORDEAL;
		}
	}

	#endregion
}
