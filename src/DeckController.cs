/*
 * Builds and deals five-card hands from a DeckData deck for video poker and for two bonus
 * variants. Each deal replaces the shuffled pile, then fills the hand. ReturnCard takes a card out
 * of the pile. ViewCard only moves the front card to the back, so cards it hands out stay in the
 * pile. InitDecks must run before any deal, and InitHighCardRules must run before the high card
 * deal. That deal reads the forbidden values and the must-high count that ProcessExtraRules
 * parses. Toggling a hold reports the new held count through heldCardsCallback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class DeckController : MonoBehaviour
{
    public delegate void DeckCallback(int param);
    public DeckCallback heldCardsCallback;

    //Local Stuff
    public DeckData GameDeck;
    /// <summary>
    /// Draw pile for the current deal, replaced on every Prepare call.
    /// </summary>
    List<CardData> shuffledCards;
    public List<CardData> ShuffledCards { get { return shuffledCards; } }
    /// <summary>
    /// The dealt hand; callers index it 0 to 4.
    /// </summary>
    List<CardData> currentCards;
    public List<CardData> CurrentCards { get { return currentCards; } }

    Hashtable deckRulesExtra;

    #region HIGH CARD - Provides all the deck operations related to high card variant
    List<Value> cardsValuesForbidden;    //List of card values, which must be ignored in first 3 cards
    /// <summary>
    /// How many of the four cards after the first must not compare below the first card; parsed
    /// from the "mustHighCards" rule.
    /// </summary>
    int mustHighCardsInHand;

    #endregion


    /// <summary>
    /// The lists are created here, so no Prepare call may come before Start.
    /// </summary>
    void Start()
    {
        mustHighCardsInHand = 0;

        shuffledCards = new List<CardData>();
        currentCards = new List<CardData>();
    }

    public void InitDecks(string[] deckRules)
    {
        GameDeck = new DeckData(deckRules);
    }

    public void InitHighCardRules(Hashtable deckRulesExtra)
    {
        this.deckRulesExtra = deckRulesExtra;
        ProcessExtraRules();
    }

    /// <summary>
    /// Gets a fresh shuffled pile, which may include gold cards, shuffles it again and draws five
    /// random cards out of it into the hand.
    /// </summary>
    public void PrepareCards(int goldcards = 0)
    {
        shuffledCards.Clear();

        shuffledCards = GameDeck.GetShuffledCards(goldcards);
        GameDeck.ShuffleCards(shuffledCards);

        currentCards.Clear();

        for (int j = 0; j < 5; j++)
        {
            currentCards.Add(ReturnCard());
        }
    }

    public void PrepareCardsForDraw()
    {
        GameDeck.ShuffleCards(shuffledCards);
        //Just a reshuffle after the 5 cards are returned (in discard list)
    }

    /// <summary>
    /// Deals a hand in which no two neighbouring cards share a CardValue, so a higher or lower
    /// guess always has a strict answer. Only the first card is removed from the pile; the others
    /// are taken by ViewCard.
    /// </summary>
    public void PrepareCardHighLow()
    {
        shuffledCards.Clear();

        shuffledCards = GameDeck.GetShuffledCards();
        GameDeck.ShuffleCards(shuffledCards);

        currentCards.Clear();
        CardData cardPointer = null;
        for (int j = 0; j < 5; j++)
        {
            // Keeps cycling the pile until the card differs in value from the previous hand card;
            // on the first pass (j == 0) any card is accepted.
            do
            {
                cardPointer = ViewCard();
            }
            while (j > 0 && currentCards[j - 1].CardValue == cardPointer.CardValue);

            if (j > 0)
            {
                currentCards.Add(cardPointer);
            }
            else
            {
                currentCards.Add(ReturnCard());
            }
        }
    }

    /// <summary>
    /// Deals the high card hand. The first card is drawn with the forbidden values skipped. Then
    /// come mustHighCardsInHand cards that do not compare below it and the rest that do not compare
    /// above it. Only those four are shuffled, so the first card stays at index 0.
    /// </summary>
    public void PrepareCardSpecialCondition()
    {
        shuffledCards.Clear();

        shuffledCards = GameDeck.GetShuffledCards();

        currentCards.Clear();

        //First first card
        List<CardData> newCards = new List<CardData>();
        currentCards.Add(ReturnCard(true));

        CardData cardPointer = null;

        for (int i = 0; i < mustHighCardsInHand; i++)
        {
            do
            {
                cardPointer = ViewCard();
            }
            while (cardPointer < currentCards[0]);

            newCards.Add(cardPointer);
        }

        // 3 - (m - 1) = 4 - m, so the hand always totals five: with m = 2, two high, two low and
        // the first card.
        for (int i = 0; i < (3 - (mustHighCardsInHand - 1)); i++)
        {
            do
            {
                cardPointer = ViewCard();
            }
            while (cardPointer > currentCards[0]);

            newCards.Add(cardPointer);
        }

        //Shuffling the new cards only
        newCards = Shuffler.ShuffleList<CardData>(newCards);

        currentCards.AddRange(newCards);
    }

    public void ChangeTheCard(int index)
    {
        currentCards[index] = ReturnCard();
    }

    /// <summary>
    /// With extra rules, cycles the pile from the front until a value outside cardsValuesForbidden
    /// turns up. Otherwise it picks a uniformly random index. Either way, the card is then removed
    /// from the pile.
    /// </summary>
    public CardData ReturnCard(bool applyExtraRules = false)
    {
        CardData card;
        if (applyExtraRules)
        {
            card = ViewCard();
            while (cardsValuesForbidden.Contains(card.CardValue))
            {
                card = ViewCard();
            }
        }
        else
        {
            card = shuffledCards[Random.Range(0, shuffledCards.Count)];
        }
        shuffledCards.Remove(card);

        return card;
    }

    /// <summary>
    /// Moves the front card to the back and returns it, so repeated calls walk through the whole
    /// pile in order.
    /// </summary>
    public CardData ViewCard()
    {
        CardData card = shuffledCards[0];
        shuffledCards.Remove(card);
        shuffledCards.Add(card);
        //should not be shuffled __Only Viewed
        return card;
    }

    /// <summary>
    /// Flips the hold flag of one hand card, returns the new flag and sends the total held count to
    /// any listener.
    /// </summary>
    public void SwitchCardState(int index, out bool state)
    {
        currentCards[index].wasHold = !currentCards[index].wasHold;
        state = currentCards[index].wasHold;

        if (heldCardsCallback != null) heldCardsCallback(CountHeldCards());

    }



    //Private calls and extras

    protected void ProcessExtraRules()
    {
        //Do extra parsings here
        System.Collections.ArrayList rulesStrings = deckRulesExtra["ignoreFirstCards"] as System.Collections.ArrayList;
        // Each entry of "ignoreFirstCards" must be the exact name of a Value member; Enum.Parse
        // throws otherwise.
        Value[] rulesEnumList = new Value[rulesStrings.Count];
        for (int j = 0; j < rulesStrings.Count; j++)
        {
            rulesEnumList[j] = (Value)System.Enum.Parse(typeof(Value), rulesStrings[j].ToString());
        }

        cardsValuesForbidden = new List<Value>(rulesEnumList);


        // The rule value goes through ToString, so both a number and a numeric string parse.
        mustHighCardsInHand = int.Parse(deckRulesExtra["mustHighCards"].ToString());

        Debug.Log(mustHighCardsInHand);
    }

    /// <summary>
    /// Counts the hand cards whose wasHold flag is set.
    /// </summary>
    protected int CountHeldCards()
    {
        return currentCards.FindAll((a) => { bool cc = true; return a.wasHold == cc; }).Count;
    }

}
