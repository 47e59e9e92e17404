using UnityEngine;
using System.Collections.Generic;

public class CardComboController : MonoBehaviour
{
	protected RulesData CurrentGameRules;					//Current game rules
	protected CardData[] ComboCards;						//Cards, which will form combo
	protected CardComboData CurrentCardCombo;				//Current computed combo

	bool haveCombo = false;									//Flag to know that we need no lower searches
	private List<CardData> sortedCards;						//Sorted cards for searching cards or no

	public void SetRules (RulesData CurrentGameRules)
	{
		// This also creates CurrentCardCombo, so call it before Reset or DetectCombo.
		this.CurrentGameRules = CurrentGameRules;
		  CurrentCardCombo = new CardComboData();
	}

	public void SetComboCards (CardData[] ComboCards)
	{
		this.ComboCards = ComboCards;
	}

	public CardComboData CurrentCombo ()
	{
		return CurrentCardCombo;
	}

	public void Reset ()
	{
		// Some checks only ever set haveCombo to true, so it must be cleared here before each
		// detection.
		haveCombo = false;
		CurrentCardCombo.SetCardCombo(null);
	}

	//Method, to detect wich combo exists at current cards
	public void DetectCombo ()
	{
		// Rules are tried in ComboTypes order and the first match wins, so the list must go from
		// best hand to worst. NONE always matches, so any entry after it is never reached.
		SortCards ();
		foreach (CardComboTypeData targetCombo in CurrentGameRules.ComboTypes)
		{
			switch(targetCombo.ComboType)
			{
				case Hands.NONE:
					haveCombo = true;
					break;
				case Hands.JACKSORBETTER:
					JacksOrBetter();
					break;
				case Hands.TWOPAIR:
					TwoPair();
					break;
				case Hands.THREEOFKIND:
					ThreeOfKind();
					break;
				case Hands.STRAIGHT:
					Straight();
					break;
				case Hands.FLUSH:
					Flush();
					break;
				case Hands.FULLHOUSE:
					FullHouse();
					break;
				case Hands.FOUROFKIND:
					FourOfKind();
					break;
				case Hands.FOUR_ACES:
					FourCardsOfValue(Value.ACE);
					break;
				case Hands.FOUR_2_4:
					FourCardsOfValues(Value._2, Value._4);
					break;
				case Hands.FOUR_5_KING:
					FourCardsOfValues(Value._5, Value.KING);
					break;
				case Hands.FOUR_ACESOREIGHTS:
					FourAcesOrEights();
					break;
				case Hands.FOUR_SEVENS:
					FourCardsOfValue(Value._7);
					break;
				case Hands.FOUR_OTHER:
					FourOthers();
					break;
				case Hands.STRAIGHTFLUSH:
					StraightFlush();
					break;
				case Hands.NATURAL_FOUR_DEUSCES:
					FourCardsOfValue (Value._2, false, true);
					break;
				case Hands.FOUR_DEUSCES:
					FourCardsOfValue (Value._2);
					break;
				case Hands.WILDROYALFLUSH:
					WildRoyalFlush();
					break;
				case Hands.FIVEOFKIND:
					FiveOfKind();
					break;
				case Hands.ROYALFLUSH:
					RoyalFlush();
					break;
				case Hands.FIVEWILDS:
					FiveWilds();
					break;
			}
			if (haveCombo)
			{
				SetDataForCombo(targetCombo.ComboType);
				break;
			} else
			{
				// Checks rewrite values and suits (wild substitution, low aces), so the cards are
				// rebuilt from ComboCards before the next check.
				SortCards();
			}
		}
	}

	private bool FiveWilds ()
	{
		int wildsCount = 0;
		foreach (var item in sortedCards) 
		{
			wildsCount += item.CardSuit == Suit.JOKERWILD ? 1 : 0;
		}

		// Matches only when all five cards are wild.
		if (wildsCount == 5) 
		{
			haveCombo = true;
		} else 
		{
			haveCombo = false;
		}

		return haveCombo;
	}

	private bool FourCardsOfValues (Value startTarget, Value endTarget)
	{
		// Walks the enum range inclusive by its integer value, so the values between start and end
		// must be contiguous.
		for (int i = (int)startTarget; i <= (int)endTarget; i++)
		{
			if (FourCardsOfValue ((Value)i, true))
			{
				haveCombo = true;					//We've got sequential combo
				break;
			}
		}
		return haveCombo;
	}

	private bool FourCardsOfValue (Value targetValue, bool ignoreSort = false, bool ignoreWild = false)
	{
		int valuesCount = 0;				//Count of four of a kind
		for (int i = 0; i < sortedCards.Count; i++)
		{
			if (!ignoreWild) 
			{
				if (sortedCards[i].CardValue == targetValue || sortedCards[i].CardSuit == Suit.JOKERWILD)
				{
					valuesCount++;
				}
			} else 
			{
				if ((sortedCards[i].CardSuit == Suit.JOKERWILD ? sortedCards[i].ExtraValue : sortedCards[i].CardValue) == targetValue) 
				{
					valuesCount++;
				}
			}
		}
		// The count must be exactly 4. For example, 3 of the value plus 2 wilds gives 5 and does
		// not match. With ignoreWild set, only printed values count: a deuce made wild still counts
		// as a deuce, a joker never.
		if (valuesCount == 4)
		{
			haveCombo = true;
		}
		return haveCombo;
	}

	private bool FourAcesOrEights ()
	{
		haveCombo = FourCardsOfValue(Value.ACE) || FourCardsOfValue(Value._8);
		return haveCombo;
	}

	private bool FourOthers ()
	{
		haveCombo = FourCardsOfValues(Value._2, Value._6) || FourCardsOfValues(Value._9, Value.KING);
		return haveCombo;
	}

	private bool RoyalFlush ()
	{
		Suit firstSuit = sortedCards[0].CardSuit;						//First suit for checking flush
		for (int i = 0; i < sortedCards.Count; i++)
		{
			// The sorted cards must have underlying values 9 to 13 in order, all in the first
			// card's suit. Wilds are not accepted here.
			if ((int)sortedCards[i].CardValue != (i + 9) || sortedCards[i].CardSuit != firstSuit)				//We've got some wrong in flush
			{
				haveCombo = false;
				return haveCombo;
			} else
			{
				continue;
			}
		}
		haveCombo = true;
		return haveCombo;
	}

	private bool WildRoyalFlush()
	{
		List<CardData> wilds = new List<CardData>();
		wilds = sortedCards.FindAll(a => a.CardSuit == Suit.JOKERWILD);
		if (wilds.Count > 0)
		{
			int nonPresnetCards = 0;
			// Counts how many cards of the royal run in the first card's suit are absent. For
			// example, 3 present plus 2 wilds gives 2 missing, which matches.
			Suit suit = sortedCards[0].CardSuit;

			for (Value v = Value._10; v <= Value.ACE; v++)
			{
				if (!sortedCards.Exists(a => a.CardValue == v && a.CardSuit == suit))
				{
					nonPresnetCards++;
				}
			}

			if (wilds.Count == nonPresnetCards)
			{
				haveCombo = true;
			}

		} else
		{
			haveCombo = false;
		}

		return haveCombo;
	}

	//Detecting straight at flush cards
	private bool StraightFlush ()
	{
		// Aces become ACELOW when any 2 to 5 is present, so that A-2-3-4-5 sorts as a run.
		if (CheckForLowAce())
		{
			sortedCards.Sort();
		}
		List<int> indexesToFill = new List<int>();
		foreach(CardData item in sortedCards)
		{
			if (item.CardValue == Value.COUNT)
			{
				indexesToFill.Add(sortedCards.IndexOf(item));
			}
		}
		int wildsCount = indexesToFill.Count;
		int lastDealedIndex = 0;
		if (wildsCount > 0)
		{
			// Each gap after card i is filled by the next wild, which takes card i's value + 1 and
			// card i's suit. For example, 5,6,8,9 plus a wild gives a wild 7.
			for (int i = 0; i < sortedCards.Count - 1; i++)							//Reduce card count by one for correct checking
			{
				if (sortedCards[i].CardValue == Value.COUNT)						//Wild has his own algo
				{
					continue;
				}
				if ((int)sortedCards[i].CardValue + 1 == (int)sortedCards[i + 1].CardValue)
				{
					if (sortedCards[i].CardSuit == sortedCards[i + 1].CardSuit)
					{
						continue;
					} else
					{
						if (sortedCards[i + 1].CardSuit == Suit.JOKERWILD)
						{
							continue;
						}
					}
				} else
				{
					if (lastDealedIndex != wildsCount)
					{
						sortedCards[indexesToFill[lastDealedIndex]].CardValue = (Value)(int)(sortedCards[i].CardValue + 1);
						sortedCards[indexesToFill[lastDealedIndex]].CardSuit = sortedCards[i].CardSuit;
						lastDealedIndex++;
						sortedCards.Sort();					//The filled wild moves into the gap, so a wider gap goes on from it
					} else
					{
						break;
					}
				}
			}
			sortedCards.Sort();
		}
		for (int i = 0; i < sortedCards.Count - 1; i++)							//Reduce card count by one for correct checking
		{
			if ((int)sortedCards[i].CardValue + 1 == (int)sortedCards[i + 1].CardValue)
			{
				if (sortedCards[i].CardSuit == sortedCards[i + 1].CardSuit)
				{
					continue;
				} else
				{
					// Aces lowered by CheckForLowAce are restored before reporting failure.
					CheckForHighAce();
					haveCombo = false;
					return haveCombo;
				}
			} else
			{
				CheckForHighAce();
				haveCombo = false;
				return haveCombo;
			}
		}
		haveCombo = true;
		return haveCombo;
	}

	private bool FiveOfKind()
	{
		if (FindTheSameValueCard(sortedCards[0].CardValue) == 5)
		{
			haveCombo = true;
		}
		return haveCombo;
	}

	//Detecting four of a kind combination
	private bool FourOfKind()
	{
		for (int i = 0; i < sortedCards.Count; i++)
		{
			if (FindTheSameValueCard(sortedCards[i].CardValue) == 4)
			{
				haveCombo = true;
				return haveCombo;
			}
		}
		return false;
	}

	//Detecting full house
	private bool FullHouse()
	{
		if (ThreeOfKind())
		{
			for (int i = 0; i < sortedCards.Count; i++)
			{
				if (FindTheSameValueCard(sortedCards[i].CardValue) == 2)
				{
					haveCombo = true;
					return haveCombo;
				}
			}
		}
		haveCombo = false;
		return haveCombo;
	}

	//Detecting flush combination
	private bool Flush ()
	{
		Suit requiredSuit = sortedCards[0].CardSuit;			//Suit for checking
		for (int i = 1; i < sortedCards.Count; i++)
		{
			if (sortedCards[i].CardSuit == requiredSuit || sortedCards[i].CardSuit == Suit.JOKERWILD)
			{
				continue;
			} else
			{
				return false;
			}
		}
		haveCombo = true;
		return haveCombo;
	}

	//Detecting straight combination
	private bool Straight ()
	{
		if (CheckForLowAce())
		{
			sortedCards.Sort();
		}
		List<int> indexesToFill = new List<int>();															//Wild cards indexes for dealing another card
		foreach(CardData item in sortedCards)
		{
			if (item.CardValue == Value.COUNT)
			{
				indexesToFill.Add(sortedCards.IndexOf(item));
			}
		}
		int wildsCount = indexesToFill.Count;																//Wild cards count for controlling of ending wilds cards
		int lastDealedIndex = 0;
		if (wildsCount > 0)
		{
			for (int i = 0; i < sortedCards.Count - 1; i++)							//Reduce card count by one for correct checking
			{
				if (sortedCards[i].CardValue == Value.COUNT)
				{
					continue;
				}
				if ((int)sortedCards[i].CardValue + 1 == (int)sortedCards[i + 1].CardValue)
				{
					continue;
				} else
				{
					// Unlike StraightFlush, this does not stop once the wilds run out. It just
					// leaves the later gaps unfilled.
					if (lastDealedIndex != wildsCount)
					{
						sortedCards[indexesToFill[lastDealedIndex]].CardValue = (Value)(int)(sortedCards[i].CardValue + 1);
						sortedCards[indexesToFill[lastDealedIndex]].CardSuit = sortedCards[i].CardSuit;
						lastDealedIndex++;
						sortedCards.Sort();					//The filled wild moves into the gap, so a wider gap goes on from it
					}
				}
			}
			sortedCards.Sort();
		}
		for (int i = 0; i < sortedCards.Count - 1; i++)							//Reduce card count by one for correct checking
		{
			// Wilds are left unfilled only past an ace-high run, so they stand below its lowest card.
			if ((int)sortedCards[i].CardValue + 1 == (int)sortedCards[i + 1].CardValue || sortedCards[i + 1].CardSuit == Suit.JOKERWILD)
			{
				continue;
			} else
			{
				CheckForHighAce();
				haveCombo = false;
				return haveCombo;
			}
		}
		haveCombo = true;
		return haveCombo;
	}

	//Detecting three of kind combination
	private bool ThreeOfKind()
	{
		List<int> indexesToReplace = new List<int>();					//Indexes for replacing
		int cardCounter = 1;											//Counter of same values cards
		for (int i = 0; i < sortedCards.Count; i++)						
		{
			if (i == sortedCards.Count - 1)
			{
				break;
			}
			Value targetValue = sortedCards[i].CardValue;
			cardCounter = 1;
			for (int j = i + 1; j < sortedCards.Count; j++)
			{
				// A wild counts toward whatever value is being tested.
				if (targetValue == sortedCards[j].CardValue || sortedCards[j].CardSuit == Suit.JOKERWILD)
				{
					cardCounter++;
					if (sortedCards[j].CardSuit == Suit.JOKERWILD)
					{
						indexesToReplace.Add(j);
					}
				}
			}
			//Has preparations for three of kind
			if (cardCounter == 3)
			{
				// Wilds that completed the three are fixed to that value, so FullHouse does not
				// count them again when it looks for the pair.
				if (indexesToReplace != null)
				{
					foreach(int item in indexesToReplace)
					{
						sortedCards[item].CardSuit = Suit.SPADES;
						sortedCards[item].CardValue = targetValue;
					}
				}
				break;
			}
		}
		// Exactly 3 is required. A group of 4 does not count.
		haveCombo = cardCounter == 3;
		return haveCombo;
	}

	//Detecting two pair combination
	private bool TwoPair ()
	{
		// Counts start positions that have at least one later card of the same value or a wild.
		// For example, 3,3,7,7,K gives i=0 and i=2, which is 2.
		int combinationsCount = 0;															//How much pairs we have
		for (int i = 0; i < sortedCards.Count; i++)
		{
			if (i == sortedCards.Count - 1)
			{
				break;
			}
			Value targetValue = sortedCards[i].CardValue;
			for (int j = i + 1; j < sortedCards.Count; j++)
			{
				if (targetValue == sortedCards[j].CardValue || sortedCards[j].CardSuit == Suit.JOKERWILD)
				{
					combinationsCount++;
					break;
				}
			}
		}
		haveCombo = combinationsCount == 2;		
		return haveCombo;
	}

	//Detecting jacks or better combination
	private bool JacksOrBetter ()
	{
		foreach (CardData item in sortedCards)
		{
			// Any JACK or higher seen at least twice, wilds included, matches.
			if ((int)item.CardValue >= (int)Value.JACK && FindTheSameValueCard(item.CardValue) > 1)
			{
				haveCombo = true;
			}
		}
		return haveCombo;
	}

	//Sorting of cards by rank
	private void SortCards ()
	{
		if (sortedCards == null)
		{
			sortedCards = new List<CardData>();
		} else
		{
			sortedCards.Clear();
		}
		for (int i = 0; i < ComboCards.Length; i++)
		{
			// Cards are cloned so that checks can rewrite values and suits without touching
			// ComboCards.
			sortedCards.Add(ComboCards[i].Clone());
		}
		sortedCards.Sort();
	}

	private int FindTheSameValueCard (Value val)
	{
		int count = 0;
		for (int i = 0; i < sortedCards.Count; i++)
		{
			// Every wild is added to the count, whatever the value.
			if (sortedCards[i].CardValue == val || sortedCards[i].CardSuit == Suit.JOKERWILD)
			{
				count++;
			}
		}
		return count;
	}

	private void SetDataForCombo (Hands combo)
	{
		for (int i = 0; i < CurrentGameRules.ComboTypes.Length; i++)
		{
			if (CurrentGameRules.ComboTypes[i].ComboType == combo)
			{
				CurrentCardCombo.SetCardCombo(CurrentGameRules.ComboTypes[i]);
				return;
			}
		}
		// A combo type that is missing from the rules yields a null combo.
		CurrentCardCombo.SetCardCombo(null);
	}

	private bool CheckForLowAce ()
	{
		int aceIndex = -1;
		bool needSort = false;
		do 
		{
			aceIndex = sortedCards.FindIndex(a => a.CardValue == Value.ACE);
			if (aceIndex != -1) 
			{
				// All aces are lowered, not just one. The loop repeats until FindIndex finds no
				// ACE left.
				if (sortedCards.FindAll(a => (int)a.CardValue >= (int)Value._2 && (int)a.CardValue <= (int)Value._5).Count > 0) 
				{
					sortedCards[aceIndex].CardValue = Value.ACELOW;
					needSort = true;
				} else 
				{
					break;
				}
			}
		} while (aceIndex != -1);
		return needSort;
	}

	private void CheckForHighAce ()
	{
		int aceLowIndex = -1;
		do 
		{
			aceLowIndex = sortedCards.FindIndex(a => a.CardValue == Value.ACELOW);
			if (aceLowIndex != -1) 
			{
				sortedCards[aceLowIndex].CardValue = Value.ACE;
			}
		} while (aceLowIndex != -1);

	}
}
