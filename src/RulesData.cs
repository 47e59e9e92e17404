/*
 * Holds one rules variant: its name, start balance, combo types, base wagers, deck rules,
 * gold-card rules, bonus-game settings, bonus deal and bust-out wheel tables, and how-to-play
 * text. The full constructor stores each argument as given, so the arrays stay shared with the
 * caller. The current bet lives in the wager data and is clamped to 0..MAXBET on every set. The
 * deal and wheel lookups clamp indexes that run past the end of their tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RulesData
{
    /// <summary>
    /// Upper bound for CurrentBet: setting 7 stores 4, and setting -1 stores 0.
    /// </summary>
    public const int MAXBET = 4;

	protected string _ruleName;
	protected float _startBalance;

	protected CardComboTypeData[] _comboTypes;
	protected BetData _baseWagers;
	protected string[] _deckRules;
	protected int[] _goldCardsRules;

	protected string _bonusGame;
	protected int[] _bonusGameMultiplicators;

	protected Hashtable[] _bonusGameDeckRules;
	protected Hashtable[] _bustOutWheelRules;
	protected float[] _bonusHiLoMultipliers;

	protected string _howToPlayText;

	private int currentBet;

	/// <summary>
	/// Leaves _baseWagers null, so CurrentBet needs an instance built with the full constructor.
	/// </summary>
	public RulesData()
	{
		_ruleName = string.Empty;
		_comboTypes = null;
	}

	public RulesData(string ruleName, 
	                 CardComboTypeData[] ComboTypes, 
		             BetData baseWagers, 
		             string[] deckRules, 
		             int[] goldCardsRules,
		             string bonusgame,
		             int[] bonusGameMultiplicators,
		             float[] bonusHiLoMultipliers,
		             Hashtable[] bonusGameDeckRules, 
		             Hashtable[] bustOutWheelRules,
		             string howToPlayText,
		             float startBalance)
	{
		_ruleName = ruleName;
		_comboTypes = ComboTypes;
		_baseWagers = baseWagers;
		_deckRules = deckRules;
		_goldCardsRules = goldCardsRules;
		_bonusGame = bonusgame;
		_bonusGameMultiplicators = bonusGameMultiplicators;
		_bonusHiLoMultipliers = bonusHiLoMultipliers;
		_bonusGameDeckRules = bonusGameDeckRules;
		_bustOutWheelRules = bustOutWheelRules;
		_howToPlayText = howToPlayText;
		_startBalance = startBalance;
	}

	public CardComboTypeData[] ComboTypes
	{
		get { return _comboTypes; }
	}

	public string[] DeckRules
	{
		get { return _deckRules; }
	}

	public int CurrentBet
	{
		get { return _baseWagers.currentBetMultiplier; }
		set 
		{	 
			// The value is assigned first and then clamped in place, so the stored multiplier
			// always ends up within 0..MAXBET.
			_baseWagers.currentBetMultiplier = value;
			_baseWagers.currentBetMultiplier = Mathf.Clamp(_baseWagers.currentBetMultiplier, 0, MAXBET);
		}
	}

	public BetData BaseWagers
	{
		get { return _baseWagers; }
	}

	public string RuleName
	{
		get { return _ruleName; }
	}

	public int[] GoldCardsRules
	{
		get { return _goldCardsRules; }
		set { _goldCardsRules = value; }
	}

	public string BonusGame
	{
		get { return _bonusGame; }
		set { _bonusGame = value; }
	}

	public int[] BonusGameMultiplicators
	{
		get { return _bonusGameMultiplicators; }
	}

	public float[] BonusHiLoMultipliers
	{
		get { return _bonusHiLoMultipliers; }
		set { _bonusHiLoMultipliers = value; }
	}

	public string HowToPlayText
	{
		get { return _howToPlayText; }
	}

	public float StartBalance
	{
		get{ return _startBalance; }
		set{ _startBalance = value; }
	}

	/// <summary>
	/// An index at or past the end reuses the last table: with 3 entries, index 5 returns entry 2.
	/// A negative index is not clamped, and the table must hold at least one entry.
	/// </summary>
	public Hashtable GetDeckRules(int dealIndex)
	{
		if(dealIndex >= _bonusGameDeckRules.Length)
		{
			dealIndex = _bonusGameDeckRules.Length - 1;
		}
		return _bonusGameDeckRules[dealIndex];
	}

	/// <summary>
	/// Same clamping as GetDeckRules, applied to the bust-out wheel tables.
	/// </summary>
	public Hashtable GetBustOutWheelRules(int bustOutNum)
	{
		if(bustOutNum >= _bustOutWheelRules.Length)
		{
			bustOutNum = _bustOutWheelRules.Length - 1;
		}
		return _bustOutWheelRules[bustOutNum];
	}

	/// <summary>
	/// Sorts with CardComboTypeData's default comparison, then reverses the list, giving descending
	/// order.
	/// </summary>
	private void SortComboPriority()
	{
		List<CardComboTypeData> types = new List<CardComboTypeData>(_comboTypes);
		types.Sort();
		types.Reverse();
		_comboTypes = types.ToArray();
	}
}
