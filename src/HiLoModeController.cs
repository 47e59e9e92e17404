/*
 * Runs the double-or-nothing bonus round that follows a video poker win, in one of two modes. In
 * HIGHLOW the player calls each next card higher or lower than the one before. Every correct call
 * adds a multiplier-based amount to currentWinnings, and one wrong call loses it all. In HIGHCARD
 * the player picks one of four hidden cards to beat the shown first card: higher multiplies the
 * winnings, equal pushes, lower loses. StartGame reloads rules, and setting CurrentMode deals the
 * cards. Player input then sets CurrentGameState, whose setter drives the UI and offers another
 * round or processes the loss. EndGame pays out and restores the main video poker screen through
 * ProcessEndEvent. currentHandCount counts rounds and indexes the multiplier tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HiLoModeController : VideoPokerController
{
    public enum HILOMode
    {
        HIGHLOW, HIGHCARD
    }

    public enum HILOState
    {
        WAITINGFORINPUT, WAITINGFORCARDS, FINISHDEALWiN, FINISHDEALLOST, FINISHDEALPUSH, FINISHIMMEDIATELY
    }

    /// <summary>
    /// Index of the card last picked in HIGHCARD; the loss reveal skips it because it is already
    /// face up.
    /// </summary>
    int cardindex;
    public int LostWaitTime = 2;
    /// <summary>
    /// Per-card callback handed to the deal animation, rebuilt on every deal.
    /// </summary>
    System.Action<int> actionForCard;

    [System.NonSerialized]
    HILOState currentGameState;
    /// <summary>
    /// Setting the state immediately runs its UI side effects, while EndGame writes the field
    /// directly to avoid them.
    /// </summary>
    public HILOState CurrentGameState
    {
        get
        {
            return currentGameState;
        }
        set
        {
            currentGameState = value;
            switch (currentGameState)
            {
                case HILOState.WAITINGFORINPUT:
                    UIController.UpdateHiLo_WinAmount(currentWinnings, -3, currentMode, currentGameState);
                    break;

                case HILOState.WAITINGFORCARDS:
                    UIController.EnableAllButtonsCards(false);
                    break;

                case HILOState.FINISHDEALWiN:
                    // In HIGHLOW a win with no round counted yet goes straight to the
                    // double-or-nothing offer; otherwise it shows the win amount.
                    if (currentMode == HILOMode.HIGHLOW)
                    {
                        if (currentHandCount < 1)
                        {
                            RestartGame();
                        }
                        else
                        {
                            UIController.UpdateHiLo_WinAmount(0, -5, currentMode, currentGameState);
                            VideoPokerSoundController.Instance.PlaySound("Hilo_win");
                        }
                    }
                    else
                    {
                        UIController.SetupBonusPayoutElements(currentHandCount);
                        // HIGHCARD allows another round only while at most four have been played;
                        // from the fifth on it just plays the win sound.
                        if (currentHandCount <= 4)
                        {
                            UIController.EnableAllButtonsCards(false);
                            RestartGame();
                        }
                        else
                        {
                            VideoPokerSoundController.Instance.PlaySound("Hilo_win");
                        }
                    }
                    break;

                case HILOState.FINISHDEALLOST:
                    ProcessLostEvent();
                    break;

                case HILOState.FINISHDEALPUSH:
                    UIController.EnableAllButtonsCards(false);
                    RestartGame();
                    break;

                case HILOState.FINISHIMMEDIATELY:
                    break;

            }
        }
    }

    [System.NonSerialized]
    List<int> indexes = new List<int>();
    [System.NonSerialized]
    public bool gameIsEverStarted;
    //Local vars
    HILOMode currentMode;
    /// <summary>
    /// Setting the mode deals the cards for it, and in HIGHCARD also hooks card selection.
    /// </summary>
    protected HILOMode CurrentMode
    {
        get
        {
            return currentMode;
        }
        set
        {
            currentMode = value;
            switch (currentMode)
            {
                case HILOMode.HIGHLOW:
                    PrepareCardsHiLo();
                    break;

                case HILOMode.HIGHCARD:
                    PrepareCardsHighCard();
                    SubscribeToCardSelectEvent(true);
                    break;


            }

            UIController.SetHiLoDescriptionText(currentMode);

        }
    }

    /// <summary>
    /// Index of the HIGHLOW card being guessed, from 1 to 5; reaching 5 ends the round as a win.
    /// </summary>
    int currentCardIdToCheck;
    bool currentCardsHighCheck;
    /// <summary>
    /// Number of bonus rounds started, incremented in StartGame and reset on loss or end.
    /// </summary>
    int currentHandCount;
    /// <summary>
    /// Overrides the base Start with an empty body, so the base start logic does not run for this
    /// controller.
    /// </summary>
    protected override void Start()
    {

    }

    /// <summary>
    /// These subscriptions are undone one for one in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        UIController.BonusWinCallback += UpdateBonusStarsWinnings;
        UIController.PayoutWinCallback += ProcessEndEvent;
        UIController.SaveSettings += SaveSettings;
    }



    protected override void OnDisable()
    {
        UIController.BonusWinCallback -= UpdateBonusStarsWinnings;
        UIController.PayoutWinCallback -= ProcessEndEvent;
        UIController.SaveSettings -= SaveSettings;
    }

    protected void SubscribeToCardSelectEvent(bool subscribe)
    {
        if (subscribe)
        {
            // Adds the handler only while the event has no subscribers, so repeated subscribe
            // calls never stack a second copy.
            if (CardViewController.HoldCardEvent == null)
            {
                CardViewController.HoldCardEvent += SelectHighCardEvent;
            }
        }
        else
        {
            CardViewController.HoldCardEvent -= SelectHighCardEvent;
        }
    }

    /// <summary>
    /// Deck and high card rules are read under the default variant, and the current variant is
    /// restored only afterwards. The high card rules depend on currentHandCount. The BonusGame rule
    /// string must name a HILOMode member, or Enum.Parse throws.
    /// </summary>
    protected override void ReloadGameRules()
    {
        //Just for extra stuff for high card

        RulesDataController.SetDefaultVariant();
        DeckController.InitDecks(RulesDataController.CurrentRules.DeckRules);
        //Bonus Rules Before setting current variant back
        DeckController.InitHighCardRules(RulesDataController.CurrentRules.GetDeckRules(currentHandCount));

        RulesDataController.SetCurrentVariant();
        CardViewController.Init(true);
        CardViewController.SetCardData(DeckController.GameDeck);

        CurrentMode = (HILOMode)System.Enum.Parse(typeof(HILOMode), RulesDataController.CurrentRules.BonusGame);


        if (CurrentMode == HILOMode.HIGHCARD)
        {
            UIController.UpdateHiLo_WinAmount(currentWinnings, -1, CurrentMode, HILOState.WAITINGFORINPUT);
        }
        else
        {
            UIController.UpdateHiLo_WinAmount(currentWinnings, -1, HILOMode.HIGHLOW, HILOState.FINISHDEALWiN);
        }
    }

    /// <summary>
    /// Unhooks card selection so picks are ignored until the next deal, then offers double or
    /// nothing again.
    /// </summary>
    public void RestartGame()
    {
        if(currentMode == HILOMode.HIGHCARD)
        {
            SubscribeToCardSelectEvent(false);
        }
        UIController.ShowDoubleOrNothing(true);
    }

    public void StartGame()
    {
        gameIsEverStarted = true;
        UIController.ShowDoubleOrNothing(false);
        ReloadGameRules();
        UpdatePayTable();
        // A push does not advance the round: after two rounds (count 2) a push highlights element
        // 1 and the count stays 2, whereas otherwise element 2 is highlighted and the count
        // becomes 3.
        if (CurrentGameState != HILOState.FINISHDEALPUSH)
        {

            UIController.SetupCurrentElement(currentHandCount);
            currentHandCount++;
        }
        else
        {
            UIController.SetupCurrentElement(currentHandCount > 0 ? currentHandCount - 1 : 0);
        }
        UIController.SetWinningHandInfoExtra(string.Empty, false, Color.white);
        UIController.ScaleWinningAmount(currentHandCount);
        Debug.Log(currentHandCount / 5);
        UIController.UpdateWinningAmountPos(CurrentMode == HILOMode.HIGHCARD ? 60 : 30);
    }

    /// <summary>
    /// Any state other than lost or immediate finish falls to the default case and credits
    /// currentWinnings to the backend balance. Both paths zero the winnings and restore the main
    /// screen. Returns whether a bonus round was ever started.
    /// </summary>
    public bool EndGame()
    {
        for (int j = 0; j < 5; j++)
        {
            HidePrevCard(j);
        }

        switch (currentGameState)
        {
            default:
            case HILOState.FINISHDEALWiN:
                BackendFactory.GetBackendInstance().AddBalance(currentWinnings, UIController.ChipStartPoint);
                currentWinnings = 0;
                ProcessEndEvent();
                break;
            case HILOState.FINISHDEALLOST:
            case HILOState.FINISHIMMEDIATELY:
                currentWinnings = 0;
                ProcessEndEvent();
                break;
        }
        currentGameState = HILOState.WAITINGFORINPUT;
        return gameIsEverStarted;
    }

    public void HighLowCheck(bool isHigh)
    {
        Debug.Log(isHigh);

        // Strictly greater counts as high; equal values never meet here because the HIGHLOW deal
        // keeps neighbours distinct.
        currentCardsHighCheck = DeckController.CurrentCards[currentCardIdToCheck].CardValue > DeckController.CurrentCards[currentCardIdToCheck - 1].CardValue;
        Debug.Log("Player chose >>" + isHigh + "<< \n And Card is >> " + currentCardsHighCheck+" <<");

        CardViewController.SetSprite(currentCardIdToCheck, CardViewController.ReturnSprite(DeckController.CurrentCards[currentCardIdToCheck]));

        if (isHigh == currentCardsHighCheck)
        {
            VideoPokerSoundController.Instance.PlaySound("handWin");
            // Adds the same amount that ShowNextCard displayed over this card, so the shown figure
            // is what a correct call earns.
            currentWinnings += LabelComboView.processNumberTo(RulesDataController.CurrentRules.BonusHiLoMultipliers[currentCardIdToCheck - 1] * currentWinnings, 50);
            UIController.SetupCurrentElement(currentCardIdToCheck);
            UIController.UpdateHiLo_WinAmount(currentWinnings, -1, HILOMode.HIGHLOW, HILOState.FINISHDEALWiN);
            HidePrevCard(currentCardIdToCheck);
            currentCardIdToCheck++;
            UIController.SetupBonusPayoutElements(currentCardIdToCheck);
            if (currentCardIdToCheck == 5)
            {
                CurrentGameState = HILOState.FINISHDEALWiN;
            }
            else
            {
                ShowNextCard(currentCardIdToCheck);
            }
        }
        else
        {
            VideoPokerSoundController.Instance.PlaySound("handlose");
            HidePrevCard(currentCardIdToCheck);
            CurrentGameState = HILOState.FINISHDEALLOST;
        }
    }

    /// <summary>
    /// Always reports state false so the picked card is never marked as held.
    /// </summary>
    protected void SelectHighCardEvent(int index, out bool state)
    {
        cardindex = index;

        state = false;

        currentCardsHighCheck = DeckController.CurrentCards[index].CardValue > DeckController.CurrentCards[0].CardValue;

        CardViewController.SetSprite(index, CardViewController.ReturnSprite(DeckController.CurrentCards[index]));//Reveal The select card
        for (int j = 0; j < 5; j++)
        {
            HidePrevCard(j);
        }

        if (currentCardsHighCheck)
        {
            VideoPokerSoundController.Instance.PlaySound("handWin");
            // The multiplier index is currentHandCount - 1 because StartGame already counted this
            // round, so the first round uses entry 0.
            currentWinnings = currentWinnings * RulesDataController.CurrentRules.BonusGameMultiplicators[currentHandCount - 1];
            CurrentGameState = HILOState.FINISHDEALWiN;
            UIController.UpdateHiLo_WinAmount(currentWinnings, currentHandCount, CurrentMode, CurrentGameState);
        }
        else
        {
            VideoPokerSoundController.Instance.PlaySound("handlose");
            if (DeckController.CurrentCards[index].CardValue == DeckController.CurrentCards[0].CardValue)
            {
                CurrentGameState = HILOState.FINISHDEALPUSH;
                UIController.UpdateHiLo_WinAmount(currentWinnings, currentHandCount, CurrentMode, CurrentGameState);

            }
            else
            {
                CurrentGameState = HILOState.FINISHDEALLOST;
                UIController.UpdateHiLo_WinAmount(currentWinnings, currentHandCount, CurrentMode, CurrentGameState);
            }
        }
    }


    //PREPARING HANDS
    protected void UpdatePayTable()
    {
        // For HIGHLOW the pay table is a running sum starting at 1: multipliers {1, 1, 2, 2} give
        // {1, 2, 3, 5, 7}, with each multiplier cast to int, truncating any fraction.
        switch (CurrentMode)
        {
            case HILOMode.HIGHLOW:
                {
                    int[] i = new int[RulesDataController.CurrentRules.BonusHiLoMultipliers.Length + 1];

                    i[0] = 1;
                    for (int j = 0; j < RulesDataController.CurrentRules.BonusHiLoMultipliers.Length; j++)
                    {
                        i[j + 1] = i[j] + (int)RulesDataController.CurrentRules.BonusHiLoMultipliers[j];
                    }
                    UIController.ResetBonusStars(currentWinnings * (currentHandCount + 1), i, false);
                }
                break;
            case HILOMode.HIGHCARD:
                UIController.ResetBonusStars(currentWinnings, RulesDataController.CurrentRules.BonusGameMultiplicators, false);
                break;

        }

    }

    protected void UpdateBonusStarsWinnings()
    {
        // Integer division groups rounds in fives: counts 1 to 5 use entry 0, counts 6 to 10 use
        // entry 1.
        BackendFactory.GetBackendInstance().AddBalance(currentWinnings * RulesDataController.CurrentRules.BonusGameMultiplicators[(currentHandCount - 1) / 5], UIController.ChipStartPoint);
    }

    protected void PrepareCardsHiLo()
    {
        DeckController.PrepareCardHighLow();
        actionForCard = null;
        indexes.Clear();
        for (int i = 0; i < DeckController.CurrentCards.Count; i++)
        {
            indexes.Add(i);
        }

        // Card 0 is dealt face up, card 1 shows the amount a correct call on it earns, and the
        // rest show only their amounts.
        actionForCard = (int j) =>
        {
            if (j == 0) { CardViewController.SetSprite(j, CardViewController.ReturnSprite(DeckController.CurrentCards[j])); }
            else if(j == 1)
            {
                ShowNextCard(j);
            }
            else { ShowHiddenCardInfo(j); }
        };

        CardAnimationController.DealCards(indexes, actionForCard, () =>
        {
            // Guessing starts at card 1, compared against the face-up card 0.
            currentCardIdToCheck = 1;
            UIController.SetupBonusPayoutElements(currentCardIdToCheck);
            CurrentGameState = HILOState.WAITINGFORINPUT;

        }, 0f);
    }

    protected void PrepareCardsHighCard()
    {
        DeckController.PrepareCardSpecialCondition();
        actionForCard = null;
        indexes.Clear();
        for (int i = 0; i < DeckController.CurrentCards.Count; i++)
        {
            indexes.Add(i);
        }

        // Card 0 is dealt face up as the card to beat; the other four are labelled for selection.
        actionForCard = (int j) =>
        {
            if (j == 0) { CardViewController.SetSprite(j, CardViewController.ReturnSprite(DeckController.CurrentCards[j])); }
            else { ShowSelectCard(j); }
        };

        CardAnimationController.DealCards(indexes, actionForCard, () =>
        {
            UIController.EnableAllButtonsCards(true);
            //First Card
            UIController.EnableCardButton(0, false);
            CurrentGameState = HILOState.WAITINGFORINPUT;

        }, 0f);
    }

    protected void ShowNextCard(int index)
    {
        CardViewController.ShowWinningAmountText(index, LabelComboView.processNumberTo(RulesDataController.CurrentRules.BonusHiLoMultipliers[index - 1] * currentWinnings, 50), string.Empty);
    }

    protected void ShowSelectCard(int index)
    {
        CardViewController.ShowWinningAmountText(index, -1, "SELECT");
    }

    protected void ShowInfoCard(int index)
    {
        CardViewController.ShowWinningAmountText(index, -1, string.Empty);
    }

    protected void HidePrevCard(int index)
    {
        CardViewController.HideWinningElements(index);
    }

    protected void ShowHiddenCardInfo(int index)
    {
        CardViewController.ShowOnlyWinningAmount(index, LabelComboView.processNumberTo(RulesDataController.CurrentRules.BonusHiLoMultipliers[index - 1] * currentWinnings, 50));
    }

    public void ProcessLostEvent()
    {
        StartCoroutine(ProcessLostEventCoroutine());
    }

    /// <summary>
    /// Winnings and round count are cleared before the reveal. In HIGHCARD the four other cards
    /// flip one at a time, each pause being LostWaitTime / 5f seconds (0.4 s for the default 2).
    /// </summary>
    protected IEnumerator ProcessLostEventCoroutine()
    {
        currentHandCount = 0;
        currentWinnings = 0;
        UIController.UpdateHiLo_WinAmount(-1, 0, CurrentMode, CurrentGameState);
        if (CurrentMode != HILOMode.HIGHLOW)
        {
            for (int j = 1; j < 5; j++)
            {
                if (j != cardindex)
                {
                    CardViewController.RevealCard(j, CardViewController.ReturnSprite(DeckController.CurrentCards[j]));
                    yield return new WaitForSeconds(LostWaitTime / 5f);
                }
            }
        }
        VideoPokerSoundController.Instance.PlaySound("Hilo_lose");
    }

    /// <summary>
    /// Calls the base ReloadGameRules, not this class's override, so the normal video poker rules
    /// come back. The main screen is restored unless the round ended immediately.
    /// </summary>
    protected void ProcessEndEvent()
    {
        if (currentMode == HILOMode.HIGHCARD)
        {
            SubscribeToCardSelectEvent(false);
        }
        base.ReloadGameRules();
        currentHandCount = 0;
        UIController.ShowDoubleOrNothing(false);
        UIController.SetWinningHandInfoExtra(string.Empty, false, Color.white);
        if (currentGameState != HILOState.FINISHIMMEDIATELY)
        {
            UIController.FadeOUTHUD(false);
            UIController.ShowVPMainElements(true);
            UIController.EnableAllButtonsCards(false);
        }
        else
        {
            UIController.UpdateHiLo_WinAmount(-1, 0, CurrentMode, CurrentGameState);
        }
        UIController.ShowHILOMainElements(false);
    }

    /// <summary>
    /// Bound to the SaveSettings event, but keeps no settings in this mode.
    /// </summary>
    protected void SaveSettings() { }
}
