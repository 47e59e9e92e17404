/*
 * Drives the visual side of a blackjack table. Start builds one HUD-equipped hand object per slot
 * and caches the deal and discard points, so it must run before any other method here. Cards are
 * then tweened with HOTween, in LateUpdate, from the deal point into player or dealer hands,
 * revealed or flipped, moved between split hands and swept to the discard point. A hand's slot is
 * always found by `seat.hands.IndexOf(hand)`, which indexes both `PlayerHandTransform` and the
 * parallel HUD arrays. `ShuffleCards` schedules a whole shuffle sequence through accumulated
 * delays and returns its length, and `EndShuffle` then hides and resets the decks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Casino_BlackJack
{
    /// <summary>
    /// In player hands, children 0, 1 and 2 are the HUD pieces read in Start, so cards start at
    /// child 3. In the dealer hand, child 0 is the total display and cards start at child 1.
    /// </summary>
    public class AnimationController : MonoBehaviour
    {
        /// <summary>
        /// Number of hand slots cloned in Start. Every per-hand HUD array is sized by it, so any
        /// `seat.hands.IndexOf(hand)` result must stay below it.
        /// </summary>
        [SerializeField] public int PlayerHandCount = 4;
        [Header("Main References for Card and Hands")]
        [Space(4)]
        public Transform PlayingCardRef;
        public Transform DealerHandTransforms;

        public Transform PlayerHandRoot;
        public Transform PlayerHandReference;
        /// <summary>
        /// Added to a hand's base scale by ScaleHand and ScaleDealerHand while that hand is active.
        /// A zero vector disables the enlargement.
        /// </summary>
        public Vector3 PlayerHandScaleWhileActive;

        /// <summary>
        /// Layouts keyed by hand count. SetPlayerHandTransform uses the first entry whose handCount
        /// equals the seat's number of hands.
        /// </summary>
        public HandStateTransforms[] PlayerHandsPosition;

        [Space(4)]
        public Transform[] StateSprites;
        [Tooltip("Scales Hand State Sprites depending on Hand Count")]
        public Vector3[] StateSpriteScale;

        [Space(10)]
        [Header("Parameters: Move Positions from Start to End")]
        [Space(4)]
        public float dealCardTime;
        /// <summary>
        /// Total dealer flip time. The card slides out for half of it and back for the other half,
        /// and its face changes at the midpoint.
        /// </summary>
        public float dealerFlipCardTime;
        public EaseType dealCardAnimationType;

        [Space(4)]
        public Transform DecksTransform;
        public Transform hud_ShuffleInfo;
        /// <summary>
        /// Sprites moved between deck slots during ShuffleCards. Each one's index is compared with
        /// its randomly drawn target slot.
        /// </summary>
        public tk2dSprite[] cardsToShuffle;
        [Space(10)]
        [Header("Parameters: Shuffle Animation")]
        public float DecksAppearingTimeSeconds = 0.5f;
        /// <summary>
        /// Duration of each shuffle pass and of the final gather.
        /// </summary>
        public float shuffleTimeSeconds = 2f;
        /// <summary>
        /// Number of random passes scheduled back to back. The do-while still runs one pass when
        /// this is zero or less.
        /// </summary>
        public int shuffleTimes = 4;

        /// <summary>
        /// Ease used only for the final upward exit of the decks in ShuffleCards.
        /// </summary>
        public EaseType deckMovingType;

        public AudioClip sfxShuffle;
        public AudioClip sfxDealCard;
        public AudioClip sfxFlipCard;
        public AudioClip sfxChips;
        public AudioClip sfxPush;
        public AudioClip sfxBlackjack;
        public AudioClip sfxWin;
        public AudioClip sfxLose;
        /// <summary>
        /// One cloned hand object per slot, created in Start and indexed by the hand's position in
        /// `seat.hands`.
        /// </summary>
        Transform[] playerHandTransform;

        /// <summary>
        /// These HUD arrays run parallel to `playerHandTransform`. A slot whose clone had no
        /// children keeps null entries here.
        /// </summary>
        protected Transform[] hud_TotalDisplayTransforms;
        protected tk2dSprite[] hud_TotalDisplay;
        protected tk2dSlicedSprite[] hud_ActiveHandSprite;
        protected ScalableLabel[] hud_TotalText;

        /// <summary>
        /// Parent of the state-sprite copies for each hand. Its children are switched on one at a
        /// time to show a result.
        /// </summary>
        protected Transform[] hud_HandResultTransform;
        protected tk2dBaseSprite[] hud_HandResultSprite;

        protected Transform hud_TotalDisplayDealerTransform;
        protected tk2dSprite hud_TotalDisplayDealer;
        protected ScalableLabel hud_TotalTextDealer;

        /// <summary>
        /// Both points are read once in Start from the PlayerHandRoot component. New cards spawn at
        /// dealCardPosition, and discarded cards fly to discardCardPosition.
        /// </summary>
        protected Vector3 dealCardPosition;
        protected Vector3 discardCardPosition;
        protected Transform[] decksTransforms;
        /// <summary>
        /// Base scales of the current layout, filled by SetPlayerHandTransform. ScaleHand reads
        /// this array, so SetPlayerHandTransform must run first.
        /// </summary>
        protected Vector3[] playerHandsScale;
        /// <summary>
        /// Dealer hand scale captured in Start before any enlargement. ScaleDealerHand always
        /// scales relative to this value.
        /// </summary>
        protected Vector3 dealerHandScale;
        protected AnimationBlackjackCheck DealerHandBJCheckHandler;
        /// <summary>
        /// Template whose StartDeckMovementParameters are handed to each per-card deal component
        /// created in MoveCard and MoveCardToDealer.
        /// </summary>
        protected AnimationAdvancedDeal DealHandAnimationHandler;

        public OnAnimationEventDelegate SetPlayerHandTransformEventEnd;

        public Transform[] PlayerHandTransform
        {
            get { return playerHandTransform; }
            set { playerHandTransform = value; }
        }

        void Start()
        {
            // Clones the hand template once per slot under PlayerHandRoot. The numbered names only
            // help tell the clones apart in the hierarchy.
            PlayerHandTransform = new Transform[PlayerHandCount];
            for (int i = 0; i < PlayerHandCount; i++)
            {
                PlayerHandTransform[i] = Instantiate(PlayerHandReference) as Transform;
                PlayerHandTransform[i].parent = PlayerHandRoot;
                PlayerHandTransform[i].name = "PlayerHand" + i;
            }

            //hud storing value
            hud_TotalDisplayTransforms = new Transform[PlayerHandCount];
            hud_TotalDisplay = new tk2dSprite[PlayerHandCount];
            hud_TotalText = new ScalableLabel[PlayerHandCount];

            hud_ActiveHandSprite = new tk2dSlicedSprite[PlayerHandCount];

            hud_HandResultTransform = new Transform[PlayerHandCount];
            hud_HandResultSprite = new tk2dBaseSprite[PlayerHandCount];

            for (int i = 0; i < PlayerHandCount; i++)
            {
                // Clones with no children are skipped, which leaves their HUD entries null.
                // HideHandInfo checks for those nulls.
                if (PlayerHandTransform[i].childCount > 0)
                {
                    hud_TotalDisplayTransforms[i] = PlayerHandTransform[i].GetChild(0);
                    hud_TotalDisplay[i] = hud_TotalDisplayTransforms[i].GetComponent<tk2dSprite>();
                    hud_TotalText[i] = hud_TotalDisplayTransforms[i].GetChild(0).GetComponent<ScalableLabel>();

                    hud_ActiveHandSprite[i] = PlayerHandTransform[i].GetChild(1).GetComponent<tk2dSlicedSprite>();

                    hud_HandResultTransform[i] = PlayerHandTransform[i].GetChild(2);
                    hud_HandResultSprite[i] = hud_HandResultTransform[i].GetComponent<tk2dBaseSprite>();

                    // One inactive copy of each state sprite is placed at the result transform's
                    // origin. Result display later only toggles their active state.
                    for (int j = 0; j < StateSprites.Length; j++)
                    {
                        var temp = Instantiate(StateSprites[j], Vector3.zero, Quaternion.identity) as Transform;
                        temp.parent = hud_HandResultTransform[i];
                        temp.localPosition = Vector3.zero;
                        temp.gameObject.SetActive(false);
                    }
                }
            }
            // Read before any ScaleDealerHand call, so it holds the unenlarged scale.
            dealerHandScale = DealerHandTransforms.localScale;

            hud_TotalDisplayDealerTransform = DealerHandTransforms.GetChild(0);
            hud_TotalDisplayDealer = hud_TotalDisplayDealerTransform.GetComponent<tk2dSprite>();
            hud_TotalTextDealer = hud_TotalDisplayDealerTransform.GetChild(0).GetComponent<ScalableLabel>();

            PlayerHandRoot tempPHR = this.PlayerHandRoot.GetComponent<PlayerHandRoot>();
            dealCardPosition = tempPHR.ToPlayerHandPosition;
            discardCardPosition = tempPHR.ToDealerDiscardPosition;

            // Caches the deck children in hierarchy order. ShuffleCards treats indices 0 to 2 as
            // the right-hand group and the rest as the left-hand group.
            decksTransforms = new Transform[DecksTransform.childCount];
            for (int i = 0; i < DecksTransform.childCount; i++)
            {
                decksTransforms[i] = DecksTransform.GetChild(i);
            }

            DealerHandBJCheckHandler = DealerHandTransforms.GetComponent<AnimationBlackjackCheck>();
            DealHandAnimationHandler = GetComponent<AnimationAdvancedDeal>();
        }

        /// <summary>
        /// The card must already be in `hand.cards`, because its index there sets the sort order
        /// and the target slot. Player cards travel face down and are revealed by UpdateCard after
        /// the move. Dealer cards keep their own visibility, so a hidden card arrives hidden, and
        /// the action is handed straight to the dealer move.
        /// </summary>
        public void CreateCard(CardData nextCard, bool isPlayerHand, SeatData seat, HandData hand, float delay = 0, System.Action action = null)
        {
            if (PlayingCardRef)
            {
                Transform CardTransform = Instantiate(PlayingCardRef) as Transform;
                CardTransform.name = "Card";
                // ClearCards finds every card to sweep by this tag.
                CardTransform.tag = "DiscardableCard";

                PlayingCard playingCard = CardTransform.GetComponent<PlayingCard>();
                playingCard.SetCardData(nextCard);
                playingCard.SetVisible(nextCard.isVisible);
                playingCard.SetOrder(hand.cards.IndexOf(nextCard));

                if (isPlayerHand)
                {
                    // Overrides the visibility set just above, so every player card is hidden in
                    // flight.
                    playingCard.SetVisible(false);
                    MoveCard(playingCard.transform, nextCard, seat, hand, delay, () =>
                    {
                        // The reveal delay is four fifths of dealCardTime: with 0.5 the card turns
                        // face up 0.4 s after the move completes.
                        UpdateCard(hand.cards.IndexOf(nextCard), nextCard, isPlayerHand, seat, hand, false, this.dealCardTime - this.dealCardTime / 5, action);
                    });
                }
                else
                {
                    MoveCardToDealer(playingCard.transform, nextCard, hand, delay, action);
                }
            }
        }

        /// <summary>
        /// For player hands, this either discards one card or reveals it and resets the hand's
        /// stagger. For the dealer, it plays a flip. Index is the card's position within its hand,
        /// offset past the HUD children to find the transform.
        /// </summary>
        public void UpdateCard(int index, CardData card, bool isPlayerHand, SeatData seat = null, HandData hand = null, bool isRemove = false, float delay = 0, System.Action action = null)
        {
            Transform cardTemp;
            if (isPlayerHand)
            {
                cardTemp = this.PlayerHandTransform[seat.hands.IndexOf(hand)].GetChild(3 + index);
                if (isRemove)
                {
                    // Discard tween: the card flies to the discard point, shrinks to 0.66 and
                    // tilts by -10 degrees, then is deactivated and destroyed one second later.
                    HOTween.To(cardTemp, dealCardTime,
                        new TweenParms()
                        .AutoKill(true)
                        .Delay(delay)
                        .Ease(dealCardAnimationType)
                        .Prop("position", discardCardPosition)
                        .Prop("localScale", new Vector3(0.66f, 0.66f, 1))
                        .Prop("localEulerAngles", new Vector3(0, 0, -10))
                        .UpdateType(UpdateType.LateUpdate)
                        .OnComplete(() =>
                        {
                            cardTemp.gameObject.SetActive(false);
                            Destroy(cardTemp.gameObject, 1f);
                        })
                        );
                }
                else
                {
                    PlayingCard currentcard = cardTemp.GetComponent<PlayingCard>();

                    // A zero-duration tween used as a timed callback: after the delay it sets the
                    // scale to one and applies the card's visibility.
                    HOTween.To(cardTemp, 0,
                        new TweenParms()
                        .AutoKill(true)
                        .Delay(delay)
                        .NewProp("localScale", Vector3.one)
                        .UpdateType(UpdateType.LateUpdate)
                        .OnComplete(() =>
                        {
                            currentcard.SetVisible(card.isVisible);
                            if (action != null)
                            {
                                // The caller's action runs dealCardTime / 2 after the reveal,
                                // through StartDelayedAction.
                                StartCoroutine(StartDelayedAction(action));
                            }
                            // MoveCard raises the newest card by 13 units. Once the last card is
                            // revealed, every earlier card drops back to y 0. With three cards,
                            // cards 0 and 1 are set to y 0 and card 2 stays raised. Assigning a
                            // Vector2 also sets local z to 0.
                            if (hand.cards.IndexOf(card) == hand.cards.Count - 1)
                            {
                                for (int i = 0; i < hand.cards.Count - 1; i++)
                                {
                                    Transform tempchild = this.PlayerHandTransform[seat.hands.IndexOf(hand)].GetChild(3 + i);
                                    tempchild.localPosition = new Vector2(tempchild.localPosition.x, 0);
                                }
                            }
                        })
                        );
                }
            }
            else
            {
                // Dealer cards sit after the total display at child 0, hence the offset of 1.
                cardTemp = this.DealerHandTransforms.GetChild(1 + index);
                PlayingCard currentcard = cardTemp.GetComponent<PlayingCard>();

                // With dealerFlipCardTime 1, the yoyo tween slides the card 100 units left over
                // 0.5 s and back over the next 0.5 s.
                float movesec = dealerFlipCardTime / 2;
                HOTween.To(cardTemp, movesec,
                    new TweenParms()
                    .AutoKill(true)
                    .Delay(delay)
                    .NewProp("localPosition", new Vector3(-100, 0, 0), true)
                    .UpdateType(UpdateType.LateUpdate)
                    .Loops(2, LoopType.Yoyo)
                    );

                // A relative zero move that does not shift the card. It only fires at the midpoint
                // of the slide, where it plays the flip sound and swaps the card face.
                HOTween.To(cardTemp, 0,
                    new TweenParms()
                    .AutoKill(true)
                    .Delay(movesec + delay)
                    .NewProp("localPosition", Vector3.zero, true)
                    .UpdateType(UpdateType.LateUpdate)
                    .OnComplete(() =>
                    {
                        SFXPlayer.Instance.PlayClip(sfxFlipCard);
                        currentcard.SetVisible(card.isVisible);
                        if (action != null)
                        {
                            StartCoroutine(StartDelayedAction(action));
                        }
                    })
                    );
            }
        }

        /// <summary>
        /// Moves a card from one hand of the seat into another, as in a split. The card is
        /// reparented first, so its final local slot is relative to the new hand. It is then
        /// snapped there on completion.
        /// </summary>
        public void MoveCardToOtherPlayerHand(int currentindex, int newindex, CardData currentcard, SeatData seat, HandData currentHand, HandData newHand, float delay = 0)
        {
            Transform cardTemp = this.PlayerHandTransform[seat.hands.IndexOf(currentHand)].GetChild(3 + currentindex);

            // The slot x is -50 + 25 * index in the new hand, so a card at index 1 lands at -25.
            // The new hand's local position is added for the tween target.
            Vector3 moveto = new Vector3(-50 + newHand.cards.IndexOf(currentcard) * 25, 0, 0) + PlayerHandTransform[seat.hands.IndexOf(newHand)].localPosition;
            cardTemp.parent = PlayerHandTransform[seat.hands.IndexOf(newHand)];
            SFXPlayer.Instance.PlayClip(sfxDealCard);
            HOTween.To(cardTemp, dealCardTime,
                        new TweenParms()
                        .AutoKill(true)
                        .Delay(delay)
                        .Ease(dealCardAnimationType)
                        .NewProp("position", moveto)
                        .UpdateType(UpdateType.LateUpdate)
                        .OnStart(() =>
                        {
                            SFXPlayer.Instance.PlayClip(sfxDealCard);
                            // A sort order of -1 is applied as the tween starts.
                            cardTemp.GetComponent<PlayingCard>().SetOrder(-1);
                        })
                        .OnComplete(() =>
                        {
                            // Snaps to the exact local slot and resets the scale, whatever
                            // position the tween ended at.
                            cardTemp.localPosition = new Vector3(-50 + newHand.cards.IndexOf(currentcard) * 25, 0, 0);
                            cardTemp.localScale = Vector3.one;
                        }
                        ));
        }

        /// <summary>
        /// Sweeps every tagged card to the discard point in a staggered sequence and calls
        /// endaction when the last sweep finishes. With no tagged cards the loop never runs and
        /// endaction is not invoked.
        /// </summary>
        public void ClearCards(System.Action endaction)
        {
            float delay = 0;
            GameObject[] cards = GameObject.FindGameObjectsWithTag("DiscardableCard");
            for (int i = 0; i < cards.Length; i++)
            {
                PlayingCard cardTemp = cards[i].GetComponent<PlayingCard>();

                Tweener temp = HOTween.To(cards[i].transform, dealCardTime,
                    new TweenParms()
                    .AutoKill(true)
                    .Delay(delay)
                    .Ease(dealCardAnimationType)
                    .Prop("position", discardCardPosition)
                    .Prop("localScale", new Vector3(0.66f, 0.66f, 1))
                    .Prop("localEulerAngles", new Vector3(0, 0, -10))
                    .UpdateType(UpdateType.LateUpdate)
                    .OnStart(() =>
                    {
                        // The card is hidden at the moment its own sweep begins, not when it is
                        // scheduled.
                        cardTemp.SetVisible(false);
                    }));
                // Only the last card's tween gets the completion callback. It also has the largest
                // delay, so it finishes last.
                if (i == cards.Length - 1)
                {
                    temp.ApplyCallback(
                            CallbackType.OnComplete,
                            () =>
                            {
                                endaction();
                            });
                }
                // Each card starts dealCardTime / 10 after the previous one. With 0.5 and four
                // cards, the delays are 0, 0.05, 0.1 and 0.15, and the delay ends at 0.2.
                delay += dealCardTime / 10;
            }

            // Second pass using the final accumulated delay. With the numbers above, each card's
            // child-0 sprite is set to fade and the card is destroyed at 0.7 s.
            foreach (GameObject card in cards)
            {
                tk2dSprite temp = card.transform.GetChild(0).GetComponent<tk2dSprite>();
                HOTween.To(temp, dealCardTime,
                    new TweenParms()
                    .AutoKill(true)
                    .Delay(dealCardTime + delay)
                    .Prop("color", Color.clear)
                    .UpdateType(UpdateType.LateUpdate));
                Destroy(card, dealCardTime + delay);
            }
        }

        /// <summary>
        /// Parents the card to its hand slot and places it on the deal point. A fresh
        /// AnimationAdvancedDeal component is added per card to run the move, with the action
        /// passed as its end callback.
        /// </summary>
        protected void MoveCard(Transform CardTransform, CardData card, SeatData seat, HandData hand, float delay = 0, System.Action action = null)
        {
            // With two cards already in the hand, a third card at index 2 targets x = 0, then
            // rises by 13 because it is the last card.
            Vector3 moveto = new Vector3(-50 + hand.cards.IndexOf(card) * 25, 0, 0);
            CardTransform.parent = this.PlayerHandTransform[seat.hands.IndexOf(hand)];
            CardTransform.position = dealCardPosition;

            Vector3 tweenOffset = Vector3.zero;
            // Only the newest card gets the 13-unit lift. UpdateCard lowers the earlier ones once
            // the last card is revealed.
            if (hand.cards.IndexOf(card) == (hand.cards.Count - 1))
            {
                tweenOffset = new Vector3(0, 13, 0);
            }

            moveto = moveto + tweenOffset;

            AnimationAdvancedDeal temp = gameObject.AddComponent<AnimationAdvancedDeal>();
            temp.StartDeckMovementParameters = this.DealHandAnimationHandler.StartDeckMovementParameters;
            temp.SetParameters(CardTransform, dealCardTime, delay, this.dealCardAnimationType, CardTransform.position, moveto, action, sfxDealCard, null);
            temp.MoveCard();
        }
        /// <summary>
        /// The dealer card is deactivated while parked at the deal point. The callback passed to
        /// the deal component reactivates it, and the caller's action goes in the final parameter.
        /// </summary>
        protected void MoveCardToDealer(Transform CardTransform, CardData card, HandData hand, float delay = 0, System.Action action = null)
        {
            Vector3 moveto = new Vector3(-50 + hand.cards.IndexOf(card) * 25, 0, 0);
            CardTransform.parent = this.DealerHandTransforms;
            CardTransform.position = dealCardPosition;
            CardTransform.gameObject.SetActive(false);

            AnimationAdvancedDeal temp = gameObject.AddComponent<AnimationAdvancedDeal>();
            temp.StartDeckMovementParameters = this.DealHandAnimationHandler.StartDeckMovementParameters;
            // Dealer cards finish at unit scale, whatever end scale the template's parameters
            // carry.
            temp.StartDeckMovementParameters.EndScale = Vector3.one;
            temp.SetParameters(CardTransform, dealCardTime, delay, this.dealCardAnimationType, dealCardPosition, moveto, () => { CardTransform.gameObject.SetActive(true); }, sfxDealCard, action);
            temp.MoveCard();

        }
        /// <summary>
        /// Makes the hand's total badge visible and writes the hand's own value text into it.
        /// </summary>
        public void SetPlayerHandInfo(SeatData seat, HandData hand)
        {
            int index = seat.hands.IndexOf(hand);
            hud_TotalDisplay[index].color = Color.white;
            hud_TotalText[index].Text = hand.GetValuesText();
        }

        public void SetPlayerHandSprite(SeatData seat, HandData hand)
        {
            int index = seat.hands.IndexOf(hand);
            // The badge moves 25 units right per card beyond two, and the highlight widens by the
            // same step. With four cards the badge sits at x 75 and the width is 220. Both values
            // return to 25 and 170 on reset.
            hud_TotalDisplayTransforms[index].localPosition = new Vector2(25 + 25 * (hand.cards.Count - 2), 85);
            hud_ActiveHandSprite[index].dimensions = new Vector2(170 + 25 * (hand.cards.Count - 2), hud_ActiveHandSprite[index].dimensions.y);
        }

        /// <summary>
        /// PlayerHandsPosition must contain an entry for every hand count the seat can reach. With
        /// no match, transforms stays null and reading handCount throws. Only the first handCount
        /// slots are repositioned, and the base scales they get here are the ones ScaleHand uses.
        /// </summary>
        public void SetPlayerHandTransform(SeatData seat)
        {
            int playerCount = seat.hands.Count;
            HandStateTransforms transforms = null;
            foreach (HandStateTransforms temp in this.PlayerHandsPosition)
            {
                if (temp.handCount == playerCount)
                {
                    transforms = temp;
                    break;
                }
            }

            playerHandsScale = new Vector3[transforms.handCount];
            for (int i = 0; i < transforms.handCount; i++)
            {
                PlayerHandTransform[i].localPosition = transforms.Position[i];
                PlayerHandTransform[i].localScale = transforms.Scaling[i];
                playerHandsScale[i] = transforms.Scaling[i];
            }
        }

        /// <summary>
        /// Only scales the hand: up by PlayerHandScaleWhileActive when active, back to its layout
        /// scale otherwise.
        /// </summary>
        public void SetPlayerHandActiveSprite(SeatData seat, HandData hand, bool isActive, bool isDisabled = false)
        {
            int index = seat.hands.IndexOf(hand);
            ScaleHand(index, isActive);
        }

        public void SetPlayerHandResult(SeatData seat, HandData hand)
        {
            SetPlayerHandResultPreResult(seat, hand);
            int index = seat.hands.IndexOf(hand);

        }

        /// <summary>
        /// Shows the state sprite for the hand's result above the hand and plays the matching
        /// sound. If that sprite is already active, the method returns early, so repeated calls do
        /// not replay the sound.
        /// </summary>
        public void SetPlayerHandResultPreResult(SeatData seat, HandData hand)
        {
            int index = seat.hands.IndexOf(hand);
            if (hud_HandResultTransform[index].GetChild(((int)hand.result - 1)).gameObject.activeInHierarchy)
                return;

            ResetSingleHandActiveSprite(index);

            hud_HandResultSprite[index].color = Color.white;
            // The result badge shifts 12.5 units per card beyond two. With three cards it sits at
            // x -27.5.
            hud_HandResultTransform[index].localPosition = new Vector2(-40 + 12.5f * (hand.cards.Count - 2), hud_HandResultTransform[index].localPosition.y);
            hud_HandResultTransform[index].GetChild(((int)hand.result - 1)).gameObject.SetActive(true);
            PlayHandResultSFX(hand);

            HOTween.To(hud_HandResultSprite[index],
                dealCardTime / 2,
                new TweenParms()
                .AutoKill(true)
                .Ease(dealCardAnimationType)
                .Loops(1)
                .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .NewProp("color", Color.white)
                );
        }

        /// <summary>
        /// Clears the highlight, result colour, badge offset, highlight width and state sprites for
        /// every slot. Slots skipped in Start would have null entries here.
        /// </summary>
        public void ResetPlayerHandActiveSprite()
        {
            for (int i = 0; i < hud_ActiveHandSprite.Length; i++)
            {
                hud_ActiveHandSprite[i].color = Color.clear;
                hud_HandResultSprite[i].color = Color.clear;
                hud_TotalDisplayTransforms[i].localPosition = new Vector2(25, hud_TotalDisplayTransforms[i].localPosition.y);
                hud_ActiveHandSprite[i].dimensions = new Vector2(170, hud_ActiveHandSprite[i].dimensions.y);

                for (int j = 0; j < hud_HandResultTransform[i].childCount; j++)
                {
                    hud_HandResultTransform[i].GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The same reset as above for one slot. It is called before a result is shown, so only one
        /// state sprite is active.
        /// </summary>
        public void ResetSingleHandActiveSprite(int i)
        {
            hud_ActiveHandSprite[i].color = Color.clear;
            hud_HandResultSprite[i].color = Color.clear;
            hud_TotalDisplayTransforms[i].localPosition = new Vector2(25, hud_TotalDisplayTransforms[i].localPosition.y);
            hud_ActiveHandSprite[i].dimensions = new Vector2(170, hud_ActiveHandSprite[i].dimensions.y);

            for (int j = 0; j < hud_HandResultTransform[i].childCount; j++)
            {
                hud_HandResultTransform[i].GetChild(j).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only replaces the dealer total text. SetDealerHandInfo makes the badge visible and
        /// places it.
        /// </summary>
        public void SetDealerHandInfoIterate(string handValue)
        {
            this.hud_TotalTextDealer.Text = handValue;
        }

        /// <summary>
        /// Uses the same offset rule as player badges: with three cards the badge moves to x 50.
        /// </summary>
        public void SetDealerHandInfo(HandData hand)
        {
            hud_TotalDisplayDealerTransform.localPosition = new Vector2(25 + 25 * (hand.cards.Count - 2), 85);
            hud_TotalDisplayDealer.color = Color.white;

        }

        /// <summary>
        /// Hides every player total and the dealer total and empties their text. Null slots from
        /// Start are skipped.
        /// </summary>
        public void HideHandInfo()
        {
            for (int i = 0; i < hud_TotalDisplay.Length; i++)
            {
                if (hud_TotalDisplay[i] == null)
                    continue;

                hud_TotalDisplay[i].color = Color.clear;
                hud_TotalText[i].Text = string.Empty;
            }
            hud_TotalDisplayDealer.color = Color.clear;
            hud_TotalTextDealer.Text = string.Empty;
        }

        /// <summary>
        /// Bust uses the lose clip and Insured uses the win clip. None, and any value not listed,
        /// play nothing.
        /// </summary>
        protected void PlayHandResultSFX(HandData hand)
        {
            switch (hand.result)
            {
                case HandResult.None:
                    break;

                case HandResult.Push:
                    SFXPlayer.Instance.PlayClip(sfxPush);
                    break;

                case HandResult.Win:
                    Debug.Log("Play win");
                    SFXPlayer.Instance.PlayClip(sfxWin);
                    break;

                case HandResult.Lose:
                    SFXPlayer.Instance.PlayClip(sfxLose);
                    break;

                case HandResult.Bust:
                    SFXPlayer.Instance.PlayClip(sfxLose);
                    break;

                case HandResult.Insured:
                    SFXPlayer.Instance.PlayClip(sfxWin);
                    break;

                case HandResult.Blackjack:
                    SFXPlayer.Instance.PlayClip(sfxBlackjack);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Waits dealCardTime / 2 in scaled time, so the wait stretches or stops with
        /// Time.timeScale.
        /// </summary>
        protected IEnumerator StartDelayedAction(System.Action action)
        {
            yield return new WaitForSeconds(this.dealCardTime / 2);
            action();
        }

        public void ShowInsuranceDialog()
        {
        }
        public void CloseInsuranceDialog()
        {
        }

        /// <summary>
        /// Schedules the whole shuffle at once through accumulated delays and returns the total
        /// time. With 0.5 s appear time, 2 s passes and 4 passes, the phases are: spread by 0.5,
        /// passes end at 8.5, gather ends at 10.5, collapse ends at 11, the banner slides out from
        /// 11.1 and the decks exit by 11.5, which is the value returned.
        /// </summary>
        public float ShuffleCards()
        {
            float totalTimeMoveDeck = 0;
            DecksTransform.gameObject.SetActive(true);
            hud_ShuffleInfo.gameObject.SetActive(true);
            Vector3 decksTransformVector = Vector3.zero;
            Vector3 initHudPos = Vector3.zero;
            initHudPos = hud_ShuffleInfo.localPosition;
            HOTween.To(hud_ShuffleInfo, this.DecksAppearingTimeSeconds,
                new TweenParms()
                .AutoKill(true)
                .Loops(1)
                .Ease(this.dealCardAnimationType)
                .OnStart(() =>
                {
                    // The banner jumps 50 units down when its tween starts and rises back to its
                    // original local position.
                    this.hud_ShuffleInfo.localPosition = this.hud_ShuffleInfo.localPosition + new Vector3(0, -50, 0);
                })
                .NewProp("localPosition", initHudPos));

            for (int i = 0; i < decksTransforms.Length; i++)
            {
                // The first three decks start at x 70 and spread right to 375, 225 and 75. The
                // rest start at -70 and spread left, for example index 4 to -225.
                if (i < 3)
                {
                    this.decksTransforms[i].localPosition = new Vector3(70, 0, 0);
                    decksTransformVector = new Vector3(375 + (-150) * i, 0, 0);
                }
                else
                {
                    this.decksTransforms[i].localPosition = new Vector3(-70, 0, 0);
                    decksTransformVector = new Vector3(-375 + 150 * (i - 3), 0, 0);
                }

                HOTween.To(decksTransforms[i], this.DecksAppearingTimeSeconds,
                 new TweenParms()
                 .AutoKill(true)
                 .Loops(1)
                 .Ease(this.dealCardAnimationType)
                 .NewProp("localPosition", decksTransformVector));

            }
            totalTimeMoveDeck += this.DecksAppearingTimeSeconds;

            int t = this.shuffleTimes;
            int i2 = 0;
            List<int> order;
            SFXPlayer.Instance.PlayClip(sfxShuffle);
            do
            {
                // order[j] is used as card j's target deck slot. Cards whose target equals their
                // own index sit out that pass.
                order = RandomWithoutRepeating.GenerateRandom(this.cardsToShuffle.Length, 0, 6);
                for (int j = 0; j < cardsToShuffle.Length; j++)
                {
                    if (j == order[j])
                        continue;

                    // The card goes to the x of deck slot order[j]: 375, 225, 75, then -375, -225, -75.
                    decksTransformVector = new Vector3(order[j] < 3 ? 375 + (-150) * order[j] : -375 + 150 * (order[j] - 3), 0, 0);
                    // Every pass is queued now with the running delay. The y offset comes from the
                    // card's local y at scheduling time.
                    HOTween.To(cardsToShuffle[j].transform, shuffleTimeSeconds,
                    new TweenParms()
                    .AutoKill(true)
                    .Loops(1)
                    .Delay(totalTimeMoveDeck)
                    .Ease(this.dealCardAnimationType)
                    .OnStart(() =>
                    {
                    })
                    .NewProp("position", decksTransformVector + new Vector3(0, this.cardsToShuffle[j].transform.localPosition.y, 0)));
                }
                totalTimeMoveDeck += shuffleTimeSeconds;
                i2++;
            } while (i2 < t);
            // Gathers all cards back to local x 0 after the last pass, keeping their own y.
            for (int j = 0; j < cardsToShuffle.Length; j++)
            {
                HOTween.To(cardsToShuffle[j].transform, shuffleTimeSeconds,
                    new TweenParms()
                    .AutoKill(true)
                    .Loops(1)
                    .Delay(totalTimeMoveDeck)
                    .Ease(this.dealCardAnimationType)
                    .NewProp("localPosition", new Vector3(0, this.cardsToShuffle[j].transform.localPosition.y, 0)));
            }
            totalTimeMoveDeck += shuffleTimeSeconds;

            decksTransformVector = Vector3.zero;
            // Collapses every deck to its parent's origin.
            for (int i3 = 0; i3 < decksTransforms.Length; i3++)
            {
                HOTween.To(decksTransforms[i3], this.DecksAppearingTimeSeconds,
                 new TweenParms()
                 .AutoKill(true)
                 .Delay(totalTimeMoveDeck)
                 .Loops(1)
                 .Ease(this.dealCardAnimationType)
                 .NewProp("localPosition", decksTransformVector)
                 );

            }
            totalTimeMoveDeck += this.DecksAppearingTimeSeconds;

            // A relative zero move that leaves the banner in place. On completion it restores the
            // banner's original position.
            HOTween.To(hud_ShuffleInfo, this.DecksAppearingTimeSeconds,
                   new TweenParms()
                   .AutoKill(true)
                   .Loops(1)
                   .Ease(this.dealCardAnimationType)
                   .Delay(totalTimeMoveDeck + 0.1f)
                   .NewProp("localPosition", new Vector3(0, 0, 0), true)
                   .OnComplete(() =>
                   {
                       this.hud_ShuffleInfo.transform.localPosition = initHudPos;
                   })
                 );
            // The decks leave upward by 500 units, timed to start with the banner's tween.
            decksTransformVector = new Vector3(0, 500, 0);
            for (int i4 = 0; i4 < decksTransforms.Length; i4++)
            {
                HOTween.To(decksTransforms[i4], this.DecksAppearingTimeSeconds,
                 new TweenParms()
                 .AutoKill(true)
                 .Delay(totalTimeMoveDeck)
                 .Loops(1)
                 .Ease(this.deckMovingType)
                 .NewProp("localPosition", decksTransformVector));
            }
            totalTimeMoveDeck += this.DecksAppearingTimeSeconds;
            return totalTimeMoveDeck;
        }

        /// <summary>
        /// Undoes the visibility switched on at the start of ShuffleCards and returns the decks to
        /// their spread positions. Callers can wait for the time ShuffleCards returned before
        /// calling this.
        /// </summary>
        public void EndShuffle()
        {
            this.hud_ShuffleInfo.gameObject.SetActive(false);
            this.DecksTransform.gameObject.SetActive(false);
            for (int i = 0; i < decksTransforms.Length; i++)
            {
                // This puts the decks back in their spread layout: 375, 225, 75, then -375, -225,
                // -75.
                this.decksTransforms[i].localPosition = new Vector3(i >= 3 ? -375 + 150 * (i - 3) : 375 + (-150) * i, 0, 0);
            }
        }

        public void ScaleHand(int handIndex, bool isScaleUp)
        {
            // With a base scale of (1,1,1) and an active offset of (0.1,0.1,0), the hand grows to
            // (1.1,1.1,1) over dealCardTime / 2.
            HOTween.To(this.PlayerHandTransform[handIndex], dealCardTime / 2,
                new TweenParms()
                .NewProp("localScale", this.playerHandsScale[handIndex] + (isScaleUp ? this.PlayerHandScaleWhileActive : Vector3.zero))
                .UpdateType(UpdateType.LateUpdate)
                .AutoKill(true));
        }

        public void ScaleDealerHand(bool isScaleUp)
        {
            // Same rule as ScaleHand, but based on the dealer scale captured in Start. It shares
            // the player's active offset.
            HOTween.To(this.DealerHandTransforms, dealCardTime / 2,
                new TweenParms()
                .NewProp("localScale", this.dealerHandScale + (isScaleUp ? this.PlayerHandScaleWhileActive : Vector3.zero))
                .UpdateType(UpdateType.LateUpdate)
                .AutoKill(true));
        }

        /// <summary>
        /// Sets the result flag on the dealer's blackjack handler, then starts its check and
        /// returns the handler's float unchanged.
        /// </summary>
        public float CheckForBlackjackAnimation(bool isBlackjack, System.Action BlackjackCallback, System.Action NonBlackjackCallback)
        {
            this.DealerHandBJCheckHandler.isBlackjack = isBlackjack;
            return this.DealerHandBJCheckHandler.AnimationCheckForBlackjack(BlackjackCallback, NonBlackjackCallback);
        }

        /// <summary>
        /// One layout entry. Position and Scaling each need at least handCount elements, read by
        /// slot index.
        /// </summary>
        [System.Serializable]
        public class HandStateTransforms
        {
            public int handCount;
            public Vector3[] Position;
            public Vector3[] Scaling;
        }
    }
}
