using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// Runs the blackjack table: bets, the shoe, the deal, the player's choices, the dealer's draw
	/// and the payouts, and tells the UI (BottomUI, UserInterface) through its events. Chips move
	/// through the backend balance: a bet leaves the balance when it is placed, and a hand's payout
	/// (stake included) comes back when the hand is settled.
	/// </summary>
	public class GameplayController : MonoBehaviour
	{
		public enum GameState
		{
			Betting,
			WaitBeforeFirst,
			WaitForInsurance,
			WaitForFirst,
			WaitForPlayer,
			WaitForSplit,
			WaitBeforeDealer,
			WaitForDealer,
			Shuffling
		}

		/// <summary>
		/// The dealer draws below this total and stands on it, soft or hard.
		/// </summary>
		public const int DEALER_STANDS_ON = 17;

		public AnimationController AnimController;
		public BetChipController BetChips;
		/// <summary>
		/// The shoe is shuffled again after a hand once fewer than this share of its cards remain.
		/// </summary>
		public float ReshuffleShare = 0.25f;
		/// <summary>
		/// The local ad (a LocalAdController object) shown after every HandsPerLocalAd hands; closing
		/// it brings in the bonus wheel.
		/// </summary>
		public Transform LocalAdRef;
		public int HandsPerLocalAd = 10;

		public event Action<int> OnBetChangeEvent;
		public event Action<int> OnBetResetEvent;
		public event Action<int> OnGameStateChangeBettingEvent;
		public event Action OnGameStateChangeWaitBeforeFirstEvent;
		public event Action OnGameStateChangeWaitForFirstEvent;
		public event Action OnGameStateChangeWaitForPlayerEvent;
		public event Action OnGameStateChangeWaitBeforeDealerEvent;
		public event Action OnGameStateChangeWaitForSplitEvent;
		public event Action OnGameStateChangeWaitForDealerEvent;
		public event Action<bool> OnSplitEnableEvent;
		public event Action<bool> OnDoubleEnableEvent;
		/// <summary>
		/// true while a card is on its way: the play buttons take no input and Double and Split hide.
		/// </summary>
		public event Action<bool> OnHitEvent;
		/// <summary>
		/// Carries the balance when a shuffle of the shoe has ended and betting starts again.
		/// </summary>
		public event Action<int> OnShuffleEvent;
		/// <summary>
		/// After a split, once both hands have their second card.
		/// </summary>
		public event Action OnFinishDealEvent;
		/// <summary>
		/// false offers insurance (the dialog shows, the play buttons hide); true closes the offer.
		/// </summary>
		public event Action<bool> OnConfirmInsureEvent;
		/// <summary>
		/// true when the local ad has closed and the bonus wheel comes in; false once the wheel's
		/// award is paid.
		/// </summary>
		public Action<bool> OnAdsCompleteEvent;
		/// <summary>
		/// true when the balance no longer covers the minimum bet; false when the free-chips offer
		/// is closed.
		/// </summary>
		public static event Action<bool> OnBustedOutEvent;

		private static GameplayController _instance;

		private GameState m_state = GameState.Betting;
		private List<CardData> m_shoe = new List<CardData>();
		private int m_shoeSize;
		private SeatData m_seat = new SeatData();
		private HandData m_dealerHand = new HandData();
		private int m_activeHand;
		private int m_bet;
		private int m_lastBet;
		private int m_handsSinceLocalAd;

		public static GameplayController Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<GameplayController>();
				}
				return _instance;
			}
		}

		public GameState State
		{
			get { return m_state; }
		}

		/// <summary>
		/// A bet on the felt or a hand being played.
		/// </summary>
		public bool IsMoneyInPlay
		{
			get { return m_bet > 0; }
		}

		private int Balance
		{
			get { return BackendFactory.GetBackendInstance().GetCurrentBalance(); }
		}

		private BlackjackVariantsData Variant
		{
			get { return BlackJackGame.Instance.GetVariantInfo(); }
		}

		private HandData ActiveHand
		{
			get { return m_seat.hands[m_activeHand]; }
		}

		void Awake()
		{
			_instance = this;
			// The table's BetVariantsData reads this in its own Awake to show the chosen variant.
			BetVariantsData.DECKVARIANT = (int)BlackJackGame.CurrVariant;
		}

		void Start()
		{
			foreach (BlackjackWheelSpinManager wheel in FindObjectsOfType<BlackjackWheelSpinManager>())
			{
				wheel.OnSpinCompleteEvent = AwardWheelChips;
			}
			ShuffleCards(false);
			EnterBetting(false);
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		#region Betting
		/// <summary>
		/// Adds a chip of value to the bet, from the chip button at fromPosition. Refused outside
		/// betting, beyond the balance or beyond the table's maximum.
		/// </summary>
		public void MakeBet(int value, Vector3 fromPosition)
		{
			if (m_state != GameState.Betting || value <= 0)
				return;
			if (value > Balance || (Variant.maxBet > 0 && m_bet + value > Variant.maxBet))
			{
				Debug.Log("Bet refused: " + value);
				return;
			}
			BackendFactory.GetBackendInstance().AddBalance(-value);
			m_bet += value;
			BetChips.PlaceBet(value, fromPosition);
			BetChanged();
		}

		/// <summary>
		/// Clears the bet from the felt; returnChips gives the chips back to the balance.
		/// </summary>
		public void ResetBet(bool returnChips)
		{
			if (returnChips && m_bet > 0)
			{
				BackendFactory.GetBackendInstance().AddBalance(m_bet);
			}
			m_bet = 0;
			BetChips.ResetBet();
			UpdatePlayerData();
			if (OnBetResetEvent != null)
				OnBetResetEvent(-1);
		}

		/// <summary>
		/// Continue (and Bet2x): clears the finished hand and starts betting again with the same bet.
		/// </summary>
		public void KeepBet()
		{
			if (m_state != GameState.WaitForDealer)
				return;
			m_state = GameState.WaitBeforeFirst;
			BetChips.ResetBet();
			AnimController.HideHandInfo();
			AnimController.ClearCards(() =>
			{
				AnimController.ResetPlayerHandActiveSprite();
				if (m_shoe.Count < m_shoeSize * ReshuffleShare)
				{
					ShuffleCards(true);
				}
				else
				{
					EnterBetting(true);
				}
			});
		}

		private void EnterBetting(bool rebet)
		{
			m_state = GameState.Betting;
			m_seat = new SeatData();
			m_dealerHand = new HandData();
			if (m_bet == 0 && Balance < Variant.minBet)
			{
				if (OnBustedOutEvent != null)
					OnBustedOutEvent(true);
			}
			else if (rebet && m_bet == 0 && m_lastBet <= Balance)
			{
				BackendFactory.GetBackendInstance().AddBalance(-m_lastBet);
				m_bet = m_lastBet;
				BetChips.ReturnBetToPlayerPotFromHand(m_bet);
			}
			BetChanged();
			if (OnGameStateChangeBettingEvent != null)
				OnGameStateChangeBettingEvent(Balance);
			if (rebet && ++m_handsSinceLocalAd >= HandsPerLocalAd && LocalAdRef)
			{
				m_handsSinceLocalAd = 0;
				Instantiate(LocalAdRef);
			}
		}

		private void BetChanged()
		{
			UpdatePlayerData();
			if (OnBetChangeEvent != null)
				OnBetChangeEvent(m_bet);
		}

		private void UpdatePlayerData()
		{
			BlackJackGame.Instance.playerData.ChipBalance = Balance;
			BlackJackGame.Instance.playerData.CurrentBet = m_bet;
		}

		/// <summary>
		/// Closes the free-chips offer and gives the table back for betting.
		/// </summary>
		public void RefuseFreeChips()
		{
			if (OnBustedOutEvent != null)
				OnBustedOutEvent(false);
			// the bottom UI was hidden when betting started: it hears the betting state now
			if (OnGameStateChangeBettingEvent != null)
				OnGameStateChangeBettingEvent(Balance);
		}
		#endregion

		#region Shoe
		/// <summary>
		/// Fills the shoe with the variant's decks, shuffled. With showAnimation the table shows the
		/// shuffle and betting starts when it ends.
		/// </summary>
		public void ShuffleCards(bool showAnimation)
		{
			m_shoe = new List<CardData>();
			for (int i = 0; i < Mathf.Max(1, Variant.numDecks); i++)
			{
				m_shoe.AddRange(new DeckData().GetShuffledCards());
			}
			m_shoe = Shuffler.ShuffleList(m_shoe);
			m_shoeSize = m_shoe.Count;
			if (showAnimation)
			{
				m_state = GameState.Shuffling;
				StartCoroutine(AfterSeconds(AnimController.ShuffleCards(), () =>
				{
					AnimController.EndShuffle();
					EnterBetting(true);
					if (OnShuffleEvent != null)
						OnShuffleEvent(Balance);
				}));
			}
		}

		/// <summary>
		/// Takes the next card from the shoe; an empty shoe is refilled first.
		/// </summary>
		public CardData DealCard()
		{
			if (m_shoe.Count == 0)
			{
				ShuffleCards(false);
			}
			CardData card = m_shoe[0];
			m_shoe.RemoveAt(0);
			return card;
		}
		#endregion

		#region Deal
		/// <summary>
		/// Deals two cards each, the dealer's second face down. Needs at least the table's
		/// minimum bet.
		/// </summary>
		public void StartDeal()
		{
			if (m_state != GameState.Betting || m_bet <= 0 || m_bet < Variant.minBet)
			{
				Debug.Log("Deal needs a bet of at least " + Variant.minBet);
				return;
			}
			m_state = GameState.WaitBeforeFirst;
			m_lastBet = m_bet;
			if (OnGameStateChangeWaitBeforeFirstEvent != null)
				OnGameStateChangeWaitBeforeFirstEvent();

			HandData hand = new HandData();
			hand.bet = m_bet;
			m_seat.hands.Add(hand);
			m_activeHand = 0;
			AnimController.HideHandInfo();
			AnimController.ResetPlayerHandActiveSprite();
			AnimController.SetPlayerHandTransform(m_seat);

			DealTo(hand, true, () =>
				DealTo(m_dealerHand, true, () =>
					DealTo(hand, true, () =>
						DealTo(m_dealerHand, false, AfterFirstDeal))));
		}

		private void DealTo(HandData hand, bool faceUp, Action next)
		{
			CardData card = DealCard();
			card.isVisible = faceUp;
			hand.cards.Add(card);
			bool isPlayerHand = hand != m_dealerHand;
			AnimController.CreateCard(card, isPlayerHand, m_seat, hand, 0, () =>
			{
				ShowHandInfo(hand);
				if (next != null)
					next();
			});
		}

		private void ShowHandInfo(HandData hand)
		{
			if (hand == m_dealerHand)
			{
				AnimController.SetDealerHandInfo(hand);
				AnimController.SetDealerHandInfoIterate(hand.GetValuesText());
			}
			else
			{
				AnimController.SetPlayerHandSprite(m_seat, hand);
				AnimController.SetPlayerHandInfo(m_seat, hand);
			}
		}

		private void AfterFirstDeal()
		{
			HandData hand = m_seat.hands[0];
			if (m_dealerHand.cards[0].HasValue(CardData.ELEVEN_VALUE) && hand.bet / 2 > 0 && hand.bet / 2 <= Balance)
			{
				m_state = GameState.WaitForInsurance;
				if (OnConfirmInsureEvent != null)
					OnConfirmInsureEvent(false);
			}
			else
			{
				PeekForBlackjack();
			}
		}

		/// <summary>
		/// Answers the insurance offer: isRefused false buys insurance for half the bet, true
		/// declines it.
		/// </summary>
		public void Insurance(bool isRefused)
		{
			if (m_state != GameState.WaitForInsurance)
				return;
			HandData hand = m_seat.hands[0];
			if (!isRefused)
			{
				hand.insurance = hand.bet / 2;
				BackendFactory.GetBackendInstance().AddBalance(-hand.insurance);
				BetChips.ReturnBetToPlayerPotFromHand(hand.insurance);
			}
			m_state = GameState.WaitBeforeFirst;
			if (OnConfirmInsureEvent != null)
				OnConfirmInsureEvent(true);
			if (OnHitEvent != null)
				OnHitEvent(true);
			PeekForBlackjack();
		}

		/// <summary>
		/// With an ace or a ten showing, the dealer looks for blackjack before the player plays.
		/// </summary>
		private void PeekForBlackjack()
		{
			if (m_dealerHand.cards[0].values[0] == CardData.TEN_VALUE || m_dealerHand.cards[0].HasValue(CardData.ELEVEN_VALUE))
			{
				AnimController.CheckForBlackjackAnimation(m_dealerHand.IsBlackjack(), DealerBlackjack, AfterPeek);
			}
			else
			{
				AfterPeek();
			}
		}

		private void DealerBlackjack()
		{
			RevealHoleCard(() =>
			{
				HandData hand = m_seat.hands[0];
				hand.result = hand.IsBlackjack() ? HandResult.Push : (hand.insurance > 0 ? HandResult.Insured : HandResult.Lose);
				hand.isFinished = true;
				Settle();
			});
		}

		private void AfterPeek()
		{
			HandData hand = m_seat.hands[0];
			if (hand.IsBlackjack())
			{
				hand.result = HandResult.Blackjack;
				hand.isFinished = true;
				RevealHoleCard(Settle);
			}
			else
			{
				BeginHand(0);
			}
		}
		#endregion

		#region Player
		private void BeginHand(int index)
		{
			m_activeHand = index;
			AnimController.SetPlayerHandActiveSprite(m_seat, ActiveHand, true);
			m_state = GameState.WaitForFirst;
			if (OnGameStateChangeWaitForFirstEvent != null)
				OnGameStateChangeWaitForFirstEvent();
			WaitForPlayer(true);
		}

		/// <summary>
		/// Gives the buttons back to the player; Double and Split only on a hand's first two cards.
		/// </summary>
		private void WaitForPlayer(bool firstChoice)
		{
			if (OnHitEvent != null)
				OnHitEvent(false);
			if (OnDoubleEnableEvent != null)
				OnDoubleEnableEvent(firstChoice && CanDouble());
			if (OnSplitEnableEvent != null)
				OnSplitEnableEvent(firstChoice && CanSplit());
			m_state = firstChoice ? GameState.WaitForFirst : GameState.WaitForPlayer;
			if (OnGameStateChangeWaitForPlayerEvent != null)
				OnGameStateChangeWaitForPlayerEvent();
		}

		private bool IsPlayersTurn
		{
			get { return m_state == GameState.WaitForFirst || m_state == GameState.WaitForPlayer; }
		}

		private bool CanDouble()
		{
			return ActiveHand.cards.Count == 2 && ActiveHand.bet <= Balance;
		}

		private bool CanSplit()
		{
			HandData hand = ActiveHand;
			return hand.cards.Count == 2 && hand.cards[0].values[0] == hand.cards[1].values[0]
				&& m_seat.hands.Count < AnimController.PlayerHandCount && hand.bet <= Balance;
		}

		public void Hit()
		{
			if (!IsPlayersTurn)
				return;
			m_state = GameState.WaitForPlayer;
			if (OnHitEvent != null)
				OnHitEvent(true);
			DealTo(ActiveHand, true, () =>
			{
				if (ActiveHand.IsBusted() || ActiveHand.GetValue() == HandData.BLACKJACK_VALUE)
				{
					FinishHand();
				}
				else
				{
					WaitForPlayer(false);
				}
			});
		}

		public void Stand()
		{
			if (!IsPlayersTurn)
				return;
			if (OnHitEvent != null)
				OnHitEvent(true);
			FinishHand();
		}

		/// <summary>
		/// Doubles the hand's stake for exactly one more card.
		/// </summary>
		public void Double()
		{
			if (m_state != GameState.WaitForFirst || !CanDouble())
				return;
			m_state = GameState.WaitForPlayer;
			HandData hand = ActiveHand;
			BackendFactory.GetBackendInstance().AddBalance(-hand.bet);
			BetChips.ReturnBetToPlayerPotFromHand(hand.bet);
			m_bet += hand.bet;
			hand.bet *= 2;
			UpdatePlayerData();
			if (OnHitEvent != null)
				OnHitEvent(true);
			DealTo(hand, true, FinishHand);
		}

		/// <summary>
		/// Splits a pair into two hands with the same stake each; the new hand is played after the
		/// others. Split aces take one card each.
		/// </summary>
		public void Split()
		{
			if (m_state != GameState.WaitForFirst || !CanSplit())
				return;
			m_state = GameState.WaitForSplit;
			if (OnGameStateChangeWaitForSplitEvent != null)
				OnGameStateChangeWaitForSplitEvent();
			if (OnHitEvent != null)
				OnHitEvent(true);

			HandData hand = ActiveHand;
			BackendFactory.GetBackendInstance().AddBalance(-hand.bet);
			BetChips.ReturnBetToPlayerPotFromHand(hand.bet);
			m_bet += hand.bet;
			UpdatePlayerData();

			HandData newHand = new HandData();
			newHand.bet = hand.bet;
			newHand.isSplit = true;
			hand.isSplit = true;
			CardData moved = hand.cards[1];
			hand.cards.RemoveAt(1);
			newHand.cards.Add(moved);
			m_seat.hands.Add(newHand);
			AnimController.SetPlayerHandTransform(m_seat);
			AnimController.MoveCardToOtherPlayerHand(1, 0, moved, m_seat, hand, newHand);
			ShowHandInfo(hand);
			ShowHandInfo(newHand);

			bool aces = moved.HasValue(CardData.ELEVEN_VALUE);
			StartCoroutine(AfterSeconds(AnimController.dealCardTime, () =>
				DealTo(hand, true, () =>
					DealTo(newHand, true, () =>
					{
						if (aces)
						{
							hand.isFinished = true;
							newHand.isFinished = true;
						}
						if (OnFinishDealEvent != null)
							OnFinishDealEvent();
						NextHand();
					}))));
		}

		private void FinishHand()
		{
			HandData hand = ActiveHand;
			hand.isFinished = true;
			if (hand.IsBusted())
			{
				hand.result = HandResult.Bust;
				AnimController.SetPlayerHandResult(m_seat, hand);
			}
			AnimController.SetPlayerHandActiveSprite(m_seat, hand, false);
			NextHand();
		}

		private void NextHand()
		{
			for (int i = 0; i < m_seat.hands.Count; i++)
			{
				if (!m_seat.hands[i].isFinished)
				{
					BeginHand(i);
					return;
				}
			}
			DealerTurn();
		}
		#endregion

		#region Dealer
		private void DealerTurn()
		{
			m_state = GameState.WaitBeforeDealer;
			if (OnGameStateChangeWaitBeforeDealerEvent != null)
				OnGameStateChangeWaitBeforeDealerEvent();
			if (OnHitEvent != null)
				OnHitEvent(true);
			AnimController.ScaleDealerHand(true);
			RevealHoleCard(DealerDraw);
		}

		private void RevealHoleCard(Action next)
		{
			CardData hole = m_dealerHand.cards[1];
			hole.isVisible = true;
			AnimController.UpdateCard(1, hole, false, null, null, false, 0, () =>
			{
				ShowHandInfo(m_dealerHand);
				next();
			});
		}

		/// <summary>
		/// The dealer draws to 17 unless every player hand has already bust.
		/// </summary>
		private void DealerDraw()
		{
			bool handsLeft = m_seat.hands.Exists(h => h.result == HandResult.None);
			if (handsLeft && m_dealerHand.GetValue() < DEALER_STANDS_ON)
			{
				DealTo(m_dealerHand, true, DealerDraw);
				return;
			}
			AnimController.ScaleDealerHand(false);
			int dealerValue = m_dealerHand.GetValue();
			foreach (HandData hand in m_seat.hands)
			{
				if (hand.result != HandResult.None)
					continue;
				int value = hand.GetValue();
				if (dealerValue > HandData.BLACKJACK_VALUE || value > dealerValue)
					hand.result = HandResult.Win;
				else if (value == dealerValue)
					hand.result = HandResult.Push;
				else
					hand.result = HandResult.Lose;
			}
			Settle();
		}

		/// <summary>
		/// Pays every hand into the balance, stake included: Win 2x, Blackjack 2.5x, Push the stake;
		/// insurance pays 2 to 1 when the dealer has blackjack.
		/// </summary>
		private void Settle()
		{
			int payout = 0;
			foreach (HandData hand in m_seat.hands)
			{
				int paid = 0;
				switch (hand.result)
				{
				case HandResult.Win:
					paid = hand.bet * 2;
					break;
				case HandResult.Blackjack:
					paid = hand.bet * 5 / 2;
					break;
				case HandResult.Push:
					paid = hand.bet;
					break;
				}
				if (hand.insurance > 0 && m_dealerHand.IsBlackjack())
				{
					paid += hand.insurance * 3;
				}
				if (paid > 0)
				{
					BetChips.ReturnBetToPlayerPotFromHand(paid - hand.bet, true);
				}
				else
				{
					BetChips.ReturnBetToDealer(hand.bet);
				}
				payout += paid;
				AnimController.SetPlayerHandResult(m_seat, hand);
			}
			if (payout > 0)
			{
				BackendFactory.GetBackendInstance().AddBalance(payout);
			}
			m_bet = 0;
			UpdatePlayerData();
			BJLobbyController.handPlayed();
			m_state = GameState.WaitForDealer;
			if (OnGameStateChangeWaitForDealerEvent != null)
				OnGameStateChangeWaitForDealerEvent();
		}
		#endregion

		#region Bonus wheel
		/// <summary>
		/// Pays the wheel's prize and gives the table back.
		/// </summary>
		private void AwardWheelChips(long winAmount)
		{
			BackendFactory.GetBackendInstance().AddBalance((int)winAmount);
			UpdatePlayerData();
			if (OnAdsCompleteEvent != null)
				OnAdsCompleteEvent(false);
			if (m_state == GameState.Betting && OnGameStateChangeBettingEvent != null)
				OnGameStateChangeBettingEvent(Balance);
		}

		/// <summary>
		/// Debug: brings the bonus wheel in as a closed ad does.
		/// </summary>
		public void TestWheel()
		{
			if (OnAdsCompleteEvent != null)
				OnAdsCompleteEvent(true);
		}
		#endregion

		#region Debug
		/// <summary>
		/// Drops the hand in play and clears the felt; returnBet gives the bet back.
		/// </summary>
		public void Reset(bool returnBet)
		{
			StopAllCoroutines();
			AnimController.HideHandInfo();
			AnimController.ClearCards(AnimController.ResetPlayerHandActiveSprite);
			ResetBet(returnBet);
			m_seat = new SeatData();
			m_dealerHand = new HandData();
		}

		/// <summary>
		/// A fresh shoe and a new round of betting.
		/// </summary>
		public void TotalGameReset()
		{
			ShuffleCards(false);
			EnterBetting(false);
		}
		#endregion

		private IEnumerator AfterSeconds(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
