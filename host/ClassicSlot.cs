using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// The reel slot scene (config/ names it ClassicSlot): the Slots Creator slot (three reels, three
	/// rows, five lines), the game's listeners on it (Game, BonusListener, SlotFreeSpinner,
	/// JackpotListener, InsufficientCreditsDialog, BonusGameSounds), its buttons, the pays dialog
	/// (SlotUIWrapper, PaytableBox), the pick bonus dialog that BonusListener opens and the level-up
	/// blockers on the big-win displays, the bonus celebration, the pick dialog and the overlay.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The symbols, by index into Slot.symbolPrefabs.</summary>
		public static readonly string[] ClassicSymbols = { "Cherry", "Bar", "Bell", "Seven", "Diamond", "Star" };

		static GameObject[] classicSymbolPrefabs;
		static GameObject pickBonusPrefab;

		static partial void BuildClassicSlot()
		{
			MakeClassicSlotPrefabs();
			GameObject root = Child(null, "ClassicSlot");
			// the game's music starts with the scene
			root.AddComponent<PlayMusic>();
			Set(root.AddComponent<global::Game>(), "persistentObjectPrefab", Prefabs.PersistentObjects);
			BonusGameSounds sounds = root.AddComponent<BonusGameSounds>();
			Set(sounds, "BonusStartSound", Clip("bonus_start"));
			Set(sounds, "BonusEndSound", Clip("bonus_end"));
			Set(sounds, "BonusPickSound", Clip("bonus_pick"));

			GameObject slotObject = Child(root, "Slot");
			Slot slot = slotObject.AddComponent<Slot>();
			SlotCredits credits = slotObject.AddComponent<SlotCredits>();
			credits.betPerLineChoices = new[] { 20, 50, 100, 200, 500, 1000, 2000 };
			slot.refs.credits = credits;
			slot.refs.wins = slotObject.AddComponent<SlotWins>();
			slot.symbolPrefabs = classicSymbolPrefabs;
			slot.reels = ListOf(
				Strip(0, 1, 2, 0, 1, 3, 0, 2, 5, 4, 0, 1, 5, 2, 0, 1),
				Strip(1, 0, 5, 1, 0, 3, 2, 0, 1, 5, 0, 2, 1, 4, 0, 1),
				Strip(0, 2, 1, 0, 5, 1, 2, 0, 3, 1, 0, 4, 2, 5, 0, 2));
			slot.reelHeight = 3;
			slot.lines = ListOf(Line(1, 1, 1), Line(0, 0, 0), Line(2, 2, 2), Line(0, 1, 2), Line(2, 1, 0));
			// one set a symbol: cherries, bars, bells and sevens pay on lines, diamonds anywhere,
			// stars start the bonus (two are counted, three reach BonusListener's threshold)
			slot.symbolSets = ListOf(Symbols(SetsType.winline, 0), Symbols(SetsType.winline, 1), Symbols(SetsType.winline, 2), Symbols(SetsType.winline, 3), Symbols(SetsType.scatter, 4), Symbols(SetsType.bonus, 5));
			slot.setPays = ListOf(Pays(0, 2, 5), Pays(0, 0, 10), Pays(0, 0, 20), Pays(0, 0, 100), Pays(0, 2, 10), Pays(0, 1, 1));
			slot.spinTime = 1f;
			slot.winDisplayTime = 1f;
			Button(Child(slotObject, "SpinButton"), slotObject, "spin");
			Button(Child(slotObject, "BetUpButton"), slotObject, "incBetPerLine");
			Button(Child(slotObject, "BetDownButton"), slotObject, "decBetPerLine");
			Button(Child(slotObject, "LinesUpButton"), slotObject, "incLinesPlayed");
			Button(Child(slotObject, "LinesDownButton"), slotObject, "decLinesPlayed");
			GetCoinsButton(slotObject);

			// free spins: the overlay with the spins left shows while they play
			GameObject freeSpins = Child(root, "FreeSpins");
			SlotFreeSpinner spinner = freeSpins.AddComponent<SlotFreeSpinner>();
			GameObject overlay = Child(freeSpins, "FreespinOverlay");
			Child<TextMeshPro>(overlay, "Title").text = "FREE SPINS";
			Set(spinner, "FreespinOverlay", overlay);
			Set(spinner, "SpinsRemainingLabel", Prefabs.Text(overlay, "SpinsRemaining", "0"));
			overlay.AddComponent<WhileActiveLevelUpBlocker>();
			overlay.SetActive(false);

			// jackpots: 10, 25 and 50 times the total bet
			GameObject jackpotRoot = Child(root, "Jackpots");
			JackpotListener jackpots = jackpotRoot.AddComponent<JackpotListener>();
			string[] jackpotNames = { "BigWin", "MegaWin", "Jackpot" };
			string[] jackpotTexts = { "BIG WIN!", "MEGA WIN!", "JACKPOT!" };
			GameObject[] jackpotObjects = new GameObject[3];
			AudioClip[] jackpotClips = new AudioClip[3];
			for (int i = 0; i < 3; i++)
			{
				jackpotObjects[i] = Child(jackpotRoot, jackpotNames[i]);
				jackpotObjects[i].AddComponent<TextMeshPro>().text = jackpotTexts[i];
				jackpotObjects[i].AddComponent<BigWinLevelUpBlocker>();
				jackpotObjects[i].SetActive(false);
				jackpotClips[i] = Clip("jackpot_" + (i + 1));
			}
			Set(jackpots, "Jackpots", jackpotObjects);
			Set(jackpots, "JackpotClips", jackpotClips);
			Set(jackpots, "JackpotThresholds", new[] { 10f, 25f, 50f });

			// the bonus: a celebration, then the pick dialog
			GameObject bonusRoot = Child(root, "Bonus");
			BonusListener bonus = bonusRoot.AddComponent<BonusListener>();
			GameObject celebration = Child(bonusRoot, "BonusCelebration");
			celebration.AddComponent<TextMeshPro>().text = "BONUS!";
			celebration.AddComponent<WhileActiveLevelUpBlocker>();
			celebration.SetActive(false);
			Set(bonus, "bonusThreshold", 3);
			Set(bonus, "BonusCelebrationObject", celebration);
			Set(bonus, "BonusDialogPrefab", pickBonusPrefab);
			Set(bonus, "celebrationTime", 2f);

			// the HUD's slot buttons, the pays dialog and the insufficient-credits dialog
			GameObject ui = Child(root, "SlotUI");
			SlotUIWrapper wrapper = ui.AddComponent<SlotUIWrapper>();
			GameObject paytableButton = Child(ui, "PaytableButton");
			paytableButton.AddComponent<PaytableOpener>();
			Button(paytableButton, paytableButton, "OpenPaytable");
			GameObject pays = Child(ui, "PaysDialog");
			DialogInterface paysDialog = pays.AddComponent<PauseAndRestoreAutospinDialog>();
			Child<TextMeshPro>(pays, "Title").text = "Pays";
			// a box a paying set (the stars' bonus pays no credits)
			for (int set = 0; set < 5; set++)
			{
				PaytableBoxOn(pays, set);
			}
			Child<TextMeshPro>(pays, "Bonus").text = "3 Stars: pick bonus, free spins";
			Button(Child(pays, "CloseButton"), pays, "Hide");
			pays.SetActive(false);
			Set(wrapper, "m_PaysDialog", paysDialog);

			GameObject insufficient = Child(ui, "InsufficientCreditsDialog");
			insufficient.AddComponent<DialogInterface>();
			insufficient.AddComponent<InsufficientCreditsDialog>();
			Child<TextMeshPro>(insufficient, "Title").text = "Not Enough Chips";
			Child<TextMeshPro>(insufficient, "Message").text = "Lower your bet or get more chips.";
			Button(Child(insufficient, "OKButton"), insufficient, "Hide");
		}

		// a set's box: the set's first symbol goes under Symbol, "cxText" shows the pay for c symbols
		static void PaytableBoxOn(GameObject dialog, int set)
		{
			GameObject box = Child(dialog, "PaytableBox" + (set + 1));
			box.AddComponent<MeshRenderer>();
			box.AddComponent<PaytableBox>().setIndex = set;
			Child(box, "Symbol");
			for (int c = 1; c <= 3; c++)
			{
				Child<TextMesh>(box, c + "xText");
			}
		}

		static void MakeClassicSlotPrefabs()
		{
			if (pickBonusPrefab != null)
			{
				return;
			}
			classicSymbolPrefabs = new GameObject[ClassicSymbols.Length];
			for (int i = 0; i < ClassicSymbols.Length; i++)
			{
				GameObject symbol = Engine.CreatePrefab(ClassicSymbols[i]);
				symbol.AddComponent<MeshRenderer>();
				symbol.AddComponent<tk2dSprite>().SetSprite("symbol_" + ClassicSymbols[i].ToLowerInvariant());
				classicSymbolPrefabs[i] = symbol;
			}

			// a tile: a tap sends OnClick; its animator, off until then, plays the reveal, which shows
			// the hidden number and at its end sends OnAnimationComplete (the clip's animation event)
			GameObject tile = Engine.CreatePrefab("PickButton");
			BonusPickButton pick = tile.AddComponent<BonusPickButton>();
			TextContainer spins = Prefabs.Text(tile, "Spins", "");
			spins.gameObject.SetActive(false);
			Set(pick, "SpinNumberContainer", spins);
			AnimatorController reveal = new AnimatorController();
			reveal.AddState("Reveal", 0.5f, new ShowOnEnter { childName = "Spins" }, new MessageOnExit { methodName = "OnAnimationComplete" });
			reveal.AddState("Shown", 1f);
			reveal.AddExitTransition("Reveal", "Shown");
			Animator animator = tile.AddComponent<Animator>();
			animator.runtimeAnimatorController = reveal;
			animator.enabled = false;
			Button(tile, tile, "OnClick");

			GameObject dialog = Engine.CreatePrefab("PickBonusDialog");
			PickBonusDialog pickDialog = dialog.AddComponent<PickBonusDialog>();
			dialog.AddComponent<WhileActiveLevelUpBlocker>();
			GameObject frame = Child(dialog, "Frame");
			Set(pickDialog, "PickButtonPrefab", tile);
			Set(pickDialog, "numberOfPicks", 3u);
			Set(pickDialog, "numberOfButtons", 12u);
			Set(pickDialog, "ButtonContainer", Child(frame, "Tiles").transform);
			Set(pickDialog, "TotalText", Prefabs.Text(frame, "Total", ""));
			GameObject collect = Child(frame, "CollectButton");
			Child<TextMeshPro>(collect, "Label").text = "Collect";
			Button(collect, dialog, "CollectSpins");
			Set(pickDialog, "CollectButton", collect);
			Set(pickDialog, "Frame", frame);
			GameObject transition = Child(dialog, "Transition");
			transition.SetActive(false);
			Set(pickDialog, "Transition", transition);
			pickBonusPrefab = dialog;
		}

		static AudioClip Clip(string name)
		{
			return new AudioClip { name = name, length = 1f };
		}

		static Slot.Reel Strip(params int[] symbols)
		{
			return new Slot.Reel { symbols = new List<int>(symbols) };
		}

		static Slot.PayLine Line(params int[] rows)
		{
			return new Slot.PayLine { rows = new List<int>(rows) };
		}

		static Slot.SymbolSet Symbols(SetsType type, params int[] symbols)
		{
			return new Slot.SymbolSet { symbols = new List<int>(symbols), typeofSet = type };
		}

		static Slot.SetPays Pays(params int[] pays)
		{
			return new Slot.SetPays { pays = new List<int>(pays) };
		}
	}

	/// <summary>Art in a clip: the animator's child named childName shows from the state's start.</summary>
	public class ShowOnEnter : StateMachineBehaviour
	{
		public string childName;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.transform.Find(childName).gameObject.SetActive(true);
		}
	}

	/// <summary>An animation event at the end of a state: sends methodName to the animator's object.</summary>
	public class MessageOnExit : StateMachineBehaviour
	{
		public string methodName;

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SendMessage(methodName);
		}
	}
}
