using System;

/// <summary>
/// Poker hands that a rules variant can pay. The config's PayoutTable names each by its Tag, spelt
/// as here; the order runs from no hand up to the rarest.
/// </summary>
public enum Hands
{
	NONE,
	JACKSORBETTER,
	TWOPAIR,
	THREEOFKIND,
	STRAIGHT,
	FLUSH,
	FULLHOUSE,
	FOUROFKIND,
	FOUR_5_KING,
	FOUR_2_4,
	FOUR_OTHER,
	FOUR_SEVENS,
	FOUR_ACESOREIGHTS,
	FOUR_ACES,
	STRAIGHTFLUSH,
	FIVEOFKIND,
	WILDROYALFLUSH,
	FOUR_DEUSCES,
	NATURAL_FOUR_DEUSCES,
	FIVEWILDS,
	ROYALFLUSH
}

/// <summary>
/// One row of a variant's pay table: the hand, its payout per bet step and its names. Rows order by
/// hand.
/// </summary>
public class CardComboTypeData : IComparable<CardComboTypeData>
{
	public Hands ComboType;
	public PayoutData Payout;
	public string Name;
	public string BasicName;

	public CardComboTypeData(Hands comboType, PayoutData payout, string name, string basicName)
	{
		ComboType = comboType;
		Payout = payout;
		Name = name;
		BasicName = basicName;
	}

	public int CompareTo(CardComboTypeData other)
	{
		return ComboType.CompareTo(other.ComboType);
	}
}

/// <summary>
/// The hand that CardComboController found; null when the cards make none of the variant's hands.
/// </summary>
public class CardComboData
{
	public CardComboTypeData ComboType;

	public void SetCardCombo(CardComboTypeData comboType)
	{
		ComboType = comboType;
	}
}
