// Stand-in for the Slots Creator package's Slot, as the game changed it (Instance,
// FreeSpinInProgress, OnBonusWon, OnCreditsWon): a small working slot, written from the game's
// calls. A spin takes the total bet from the player's chips (none on a free spin), stops each reel
// at a random place on its strip (UnityEngine.Random), pays the played win lines and the scatters
// from the pay sets into the player's chips and raises the events that the game listens to. In
// place of the art it shows the landed symbols (copies of symbolPrefabs) under Reels, and the bet
// and the last win as texts. Its configuration is the serialized fields below, which a slot scene
// fills in.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum SlotState
{
	ready,
	spinning,
	playingwins
}

public enum SetsType
{
	winline,
	scatter,
	bonus
}

public class Slot : MonoBehaviour
{
	/// <summary>The symbol indexes (into symbolPrefabs) that count as one symbol for a pay.</summary>
	[Serializable]
	public class SymbolSet
	{
		public List<int> symbols = new List<int>();
		public SetsType typeofSet;
	}

	/// <summary>pays[c - 1] is the pay per bet-per-line credit for c matching symbols.</summary>
	[Serializable]
	public class SetPays
	{
		public List<int> pays = new List<int>();
	}

	/// <summary>A reel's strip of symbol indexes; the reel shows reelHeight of them in a row.</summary>
	[Serializable]
	public class Reel
	{
		public List<int> symbols = new List<int>();
	}

	/// <summary>A pay line: the row it crosses on each reel, left to right.</summary>
	[Serializable]
	public class PayLine
	{
		public List<int> rows = new List<int>();
	}

	[Serializable]
	public class SlotRefs
	{
		public SlotCredits credits;
		public SlotWins wins;
	}

	public static Slot Instance { get; private set; }

	public static event Action<SlotWinData> OnSpinBegin;
	/// <summary>The amount won and the bet taken for the spin.</summary>
	public static event Action<int, int> OnSpinDone;
	public static event Action OnSpinDoneNoWins;
	public static event Action OnSpinInsufficentCredits;
	public static event Action<int> OnCreditsWon;
	/// <summary>The number of bonus symbols shown, when the bonus set pays for that many.</summary>
	public static event Action<int> OnBonusWon;
	/// <summary>The number of times the win display has gone through all the spin's wins.</summary>
	public static event Action<int> OnWinDisplayedCycle;
	public static event Action<int> OnIncrementBetPerLine;
	public static event Action<int> OnDecrementBetPerLine;
	public static event Action<int> OnIncrementLinesPlayed;
	public static event Action<int> OnDecrementLinesPlayed;

	public GameObject[] symbolPrefabs;
	public List<SymbolSet> symbolSets = new List<SymbolSet>();
	public List<SetPays> setPays = new List<SetPays>();
	public List<Reel> reels = new List<Reel>();
	public int reelHeight = 3;
	public List<PayLine> lines = new List<PayLine>();
	public float spinTime = 1.0f;
	public float winDisplayTime = 1.0f;

	public SlotRefs refs = new SlotRefs();
	public SlotState state = SlotState.ready;
	public bool FreeSpinInProgress;

	float spinTimer;
	float winTimer;
	int winCycles;
	// the art: the landed symbols (under Reels), the bet and the last win
	GameObject shownReels;
	TextMesh betText;
	TextMesh winText;

	void Awake()
	{
		Instance = this;
		if (refs.credits == null)
		{
			refs.credits = GetComponent<SlotCredits>() ?? gameObject.AddComponent<SlotCredits>();
		}
		if (refs.wins == null)
		{
			refs.wins = GetComponent<SlotWins>() ?? gameObject.AddComponent<SlotWins>();
		}
	}

	void Start()
	{
		betText = shownText("Bet");
		winText = shownText("Win");
	}

	TextMesh shownText(string name)
	{
		GameObject text = new GameObject(name);
		text.transform.SetParent(transform, false);
		return text.AddComponent<TextMesh>();
	}

	/// <summary>Puts the landed symbols under Reels: a child a reel, its symbols top to bottom.</summary>
	void showSymbols(SlotWinData data)
	{
		DestroyImmediate(shownReels);
		shownReels = new GameObject("Reels");
		shownReels.transform.SetParent(transform, false);
		for (int reel = 0; reel < reels.Count; reel++)
		{
			GameObject column = new GameObject("Reel" + (reel + 1));
			column.transform.SetParent(shownReels.transform, false);
			for (int row = 0; row < reelHeight; row++)
			{
				Instantiate(symbolPrefabs[data.symbols[reel, row]]).transform.SetParent(column.transform, false);
			}
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void setState(SlotState newState)
	{
		state = newState;
		winTimer = 0;
		winCycles = 0;
	}

	/// <summary>The spin button's target.</summary>
	public void spin()
	{
		spin(false);
	}

	/// <summary>
	/// Starts a spin; a free spin takes no bet. While the reels spin it stops them at once.
	/// </summary>
	public void spin(bool free)
	{
		if (state == SlotState.spinning)
		{
			stopReels();
			return;
		}
		if (state == SlotState.playingwins)
		{
			setState(SlotState.ready);
			refs.wins.reset();
		}
		int bet = free ? 0 : refs.credits.totalBet();
		if (!free)
		{
			if (PersistentDataManager.GetChips() < bet)
			{
				if (OnSpinInsufficentCredits != null)
				{
					OnSpinInsufficentCredits();
				}
				return;
			}
			PersistentDataManager.ModifyChipCount(-bet);
		}

		SlotWinData data = new SlotWinData();
		data.bet = bet;
		data.symbols = new int[reels.Count, reelHeight];
		for (int reel = 0; reel < reels.Count; reel++)
		{
			List<int> strip = reels[reel].symbols;
			int stop = UnityEngine.Random.Range(0, strip.Count);
			for (int row = 0; row < reelHeight; row++)
			{
				data.symbols[reel, row] = strip[(stop + row) % strip.Count];
			}
		}
		refs.wins.data = data;
		setState(SlotState.spinning);
		spinTimer = spinTime;
		if (OnSpinBegin != null)
		{
			OnSpinBegin(data);
		}
	}

	void Update()
	{
		betText.text = "Bet " + refs.credits.betPerLine + " x " + refs.credits.linesPlayed + " lines = " + refs.credits.totalBet();
		if (state == SlotState.spinning)
		{
			spinTimer -= Time.deltaTime;
			if (spinTimer <= 0)
			{
				stopReels();
			}
		}
		else if (state == SlotState.playingwins && refs.wins.data != null)
		{
			winTimer += Time.deltaTime;
			if (winTimer >= winDisplayTime * refs.wins.data.wins.Count)
			{
				winTimer = 0;
				winCycles++;
				if (OnWinDisplayedCycle != null)
				{
					OnWinDisplayedCycle(winCycles);
				}
			}
		}
	}

	/// <summary>
	/// Pays the spin shown: each played line pays its best win-line set, counted from the left
	/// reel; each scatter set pays for its symbols anywhere; a bonus set raises OnBonusWon.
	/// </summary>
	void stopReels()
	{
		SlotWinData data = refs.wins.data;
		int betPerLine = refs.credits.betPerLine;
		int bonus = 0;
		for (int line = 0; line < refs.credits.linesPlayed && line < lines.Count; line++)
		{
			SlotWinData.Win best = null;
			for (int set = 0; set < symbolSets.Count; set++)
			{
				if (symbolSets[set].typeofSet != SetsType.winline)
				{
					continue;
				}
				int count = 0;
				while (count < reels.Count && symbolSets[set].symbols.Contains(data.symbols[count, lines[line].rows[count]]))
				{
					count++;
				}
				int amount = pay(set, count) * betPerLine;
				if (amount > 0 && (best == null || amount > best.amount))
				{
					best = new SlotWinData.Win { set = set, line = line, count = count, amount = amount };
				}
			}
			if (best != null)
			{
				data.wins.Add(best);
			}
		}
		for (int set = 0; set < symbolSets.Count; set++)
		{
			if (symbolSets[set].typeofSet == SetsType.winline)
			{
				continue;
			}
			int count = 0;
			foreach (int symbol in data.symbols)
			{
				if (symbolSets[set].symbols.Contains(symbol))
				{
					count++;
				}
			}
			if (pay(set, count) <= 0)
			{
				continue;
			}
			if (symbolSets[set].typeofSet == SetsType.scatter)
			{
				data.wins.Add(new SlotWinData.Win { set = set, line = -1, count = count, amount = pay(set, count) * betPerLine });
			}
			else
			{
				data.wins.Add(new SlotWinData.Win { set = set, line = -1, count = count });
				bonus = Mathf.Max(bonus, count);
			}
		}
		foreach (SlotWinData.Win win in data.wins)
		{
			data.won += win.amount;
		}

		setState(data.won > 0 ? SlotState.playingwins : SlotState.ready);
		Debug.Log("Slot: " + data);
		showSymbols(data);
		winText.text = "Win " + data.won;
		if (data.won > 0)
		{
			SlotCredits.depositCredits(data.won);
			if (OnCreditsWon != null)
			{
				OnCreditsWon(data.won);
			}
		}
		if (bonus > 0 && OnBonusWon != null)
		{
			OnBonusWon(bonus);
		}
		if (OnSpinDone != null)
		{
			OnSpinDone(data.won, data.bet);
		}
		if (data.won == 0 && OnSpinDoneNoWins != null)
		{
			OnSpinDoneNoWins();
		}
	}

	/// <summary>The set's pay for count symbols; counts beyond its list pay its last entry.</summary>
	int pay(int set, int count)
	{
		List<int> pays = setPays[set].pays;
		return count <= 0 || pays.Count == 0 ? 0 : pays[Mathf.Min(count, pays.Count) - 1];
	}

	internal static void raiseBetEvent(bool linesPlayed, bool up, int value)
	{
		Action<int> handler = linesPlayed ? (up ? OnIncrementLinesPlayed : OnDecrementLinesPlayed) : (up ? OnIncrementBetPerLine : OnDecrementBetPerLine);
		if (handler != null)
		{
			handler(value);
		}
	}
}
