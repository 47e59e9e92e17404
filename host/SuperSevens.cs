/*
 * Builds the SuperSevens scene tree in code and wires every component's fields. BuildSuperSevens
 * creates four phases as siblings under one root: the base game, free spins, the light stop and
 * the bowling bonus. At the end it switches off every phase but the base, so play starts there.
 * Reels, UIButton, Multi, Scoreboard, Marked and Keyed build the repeated pieces. The nested Mark
 * and AnimationEvent behaviours give the built animator states their effect: Mark writes text on
 * entry, and AnimationEvent sends a message to the animator's own object. Stars leave the base
 * straight for free spins, while balls go to the light stop, whose transition then chains into
 * bowling.
 */
using CallaZa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The SuperSevens scene (the CallaZa slot): the base game with its free-spin and bowling
	/// triggers, the free-spin phase with sticky sevens, the light stop that leads into the bowling
	/// bonus, the phase transitions and the paytable.
	/// </summary>
	public static partial class Scenes
	{
		// symbol ids on the reel strips
		public const uint Seven = 0, Bar = 1, Cherry = 2, Star = 3, Ball = 4;

		// The base strips: three or more stars start free spins, three or more balls the bowling.
		public static readonly uint[][] SuperSevensStrips = {
			new uint[] { Seven, Cherry, Star, Bar, Ball, Cherry, Bar, Star, Ball, Cherry, Seven, Bar },
			new uint[] { Bar, Star, Seven, Cherry, Ball, Bar, Cherry, Star, Seven, Ball, Cherry, Bar },
			new uint[] { Cherry, Ball, Bar, Star, Seven, Cherry, Ball, Bar, Star, Cherry, Seven, Bar },
		};

		// The free-spin strips: sevens stick where they land; stars on three reels add spins. Only the
		// stuck sevens pay (the symbols pay no lines here).
		public static readonly uint[][] FreeSpinStrips = {
			new uint[] { Seven, Cherry, Bar, Star, Cherry, Bar, Cherry, Bar, Cherry },
			new uint[] { Cherry, Seven, Bar, Cherry, Star, Bar, Cherry, Bar, Cherry },
			new uint[] { Bar, Cherry, Seven, Bar, Cherry, Star, Bar, Cherry, Bar },
		};

		/// <summary>
		/// Each reference is made before it is assigned. The three transitions come first because
		/// the triggers point at them. The two base triggers are added early but configured only
		/// after the free-spin objects they refer to exist.
		/// </summary>
		static partial void BuildSuperSevens()
		{
			GameObject root = Child(null, "SuperSevens");
			// the game's music starts with the scene
			root.AddComponent<PlayMusic>();
			// The transitions sit under their own Phases object, which is never switched off here,
			// while the phase objects they move between are.
			GameObject phases = Child(root, "Phases");
			StateTransition toFree = Child<StateTransition>(phases, "T_free");
			StateTransition toBowl = Child<StateTransition>(phases, "T_bowl");
			StateTransition toLight = Child<StateTransition>(phases, "T_light");

			// ---- the base game ----
			GameObject base_ = Child(root, "Base");
			// A pay multiplier of 1 keeps the line pays at 50, 10 and 5. The paytable's Lines text
			// quotes these figures, so the two must change together.
			SlotBehavior slot = Reels(base_, SuperSevensStrips, 1);
			base_.AddComponent<CanvasGroup>();
			base_.AddComponent<CanvasGroupDisableOnPersistentDialogsShown>();
			base_.AddComponent<SlotsLevelUpBlocker>();
			base_.AddComponent<SlotBehaviorTransitionLevelUpBlocker>();
			SymbolMatchFreeSpinTrigger freeTrigger = base_.AddComponent<SymbolMatchFreeSpinTrigger>();
			SymbolMatchTransitionTrigger bowlTrigger = base_.AddComponent<SymbolMatchTransitionTrigger>();
			// N0 gives a whole number with group separators, so a total bet of 1500 reads "Bet
			// 1,500" under a comma-grouping culture. The text is written here at build time from
			// the slot's value.
			Child<TextMeshPro>(base_, "TotalBet").text = "Bet " + slot.TotalBet.ToString("N0");
			UIButton(base_, "SpinButton", "Spin").onClick.AddListener(() => slot.Spin());
			GameObject auto = Child(base_, "AutoSpinButton");
			auto.AddComponent<Button>();
			Set(auto.AddComponent<AutoSpinButton>(), "Slot", slot);
			Child<TextMeshPro>(auto, "Label").text = "Auto";
			GameObject paytableButton = Child(base_, "PaytableButton");
			paytableButton.AddComponent<PaytableOpener>();
			Button(paytableButton, paytableButton, "OpenPaytable");
			Child<TextMeshPro>(paytableButton, "Label").text = "Pays";

			// ---- free spins: sticky sevens, each paying a total bet, all nine a blackout bonus ----
			GameObject free = Child(root, "FreeSpins");
			// Passing 0 is what zeroes the line pays on these reels: 50 * 0, 10 * 0 and 5 * 0.
			SlotBehavior freeSlot = Reels(free, FreeSpinStrips, 0);
			free.AddComponent<CanvasGroup>();
			free.AddComponent<CanvasGroupDisableOnPersistentDialogsShown>();
			FreeSpinsBehavior freeSpins = free.AddComponent<FreeSpinsBehavior>();
			Set(freeSpins, "FreeSpinsRemainingText", Child<TextMeshPro>(free, "Remaining"));
			Set(freeSpins, "SpinCompletePriority", 2);
			// The sticky symbol is Seven, the same id the stuck-symbol payout below counts.
			Set(free.AddComponent<StickySymbol>(), "SymbolId", Seven);
			ScatterMatchAdditionalSpinAction scatter = free.AddComponent<ScatterMatchAdditionalSpinAction>();
			Set(scatter, "SymbolId", Star);
			// Three stars during free spins add five spins, half of the ten that three stars award
			// from the base game.
			Set(scatter, "SpinsPerMatch", new[] { new SpinsPerMatch { MatchCount = 3, Spins = 5 } });
			Set(scatter, "SpinStartPriority", 1);
			Set(scatter, "ReelLandedPriority", 1);
			Set(scatter, "SpinCompletePriority", 1);
			StuckSymbolFreeSpinPayoutCalculation stuck = free.AddComponent<StuckSymbolFreeSpinPayoutCalculation>();
			// These two multipliers are what the paytable's Stars line describes: one total bet
			// per stuck seven, and ten more when all nine cells hold one. Keep them in step with
			// that text.
			stuck.StuckSymbolTotalBetMultiplier = 1f;
			stuck.BlackoutBonusTotalBetMultiplier = 10f;
			GameObject won = Child(free, "SpinsWon");
			Child<TextMeshPro>(won, "Label").text = "Free Spins";
			UIButton(free, "SpinButton", "Spin").onClick.AddListener(freeSpins.Spin);
			GameObject sevenValue = Child(free, "SevenValue");
			sevenValue.AddComponent<TextMeshPro>();
			FreeSpinStickySymbolPayoutText valueText = sevenValue.AddComponent<FreeSpinStickySymbolPayoutText>();
			Set(valueText, "Slot", freeSlot);
			Set(valueText, "StuckSymbolPayout", stuck);
			GameObject fanfare = Child(free, "BaseFanfare");
			StuckSymbolFreeSpinFanfare baseFanfare = fanfare.AddComponent<StuckSymbolFreeSpinFanfare>();
			Set(baseFanfare, "TotalPayoutText", Multi(fanfare, "Total"));
			Set(baseFanfare, "StuckCountText", Multi(fanfare, "Sevens"));
			baseFanfare.ContinueButton = UIButton(fanfare, "ContinueButton", "Continue");
			// Both fanfares are built complete and then switched off. The stuck payout holds
			// references to them through the two fields set after the blackout fanfare exists.
			fanfare.SetActive(false);
			// The fanfare local is reused for the blackout object; the first fanfare was already
			// switched off above, so nothing is lost by the reassignment.
			fanfare = Child(free, "BlackoutFanfare");
			BlackoutStuckSymbolFreeSpinFanfare blackout = fanfare.AddComponent<BlackoutStuckSymbolFreeSpinFanfare>();
			Child<TextMeshPro>(fanfare, "Title").text = "Blackout!";
			Set(blackout, "TotalPayoutText", Multi(fanfare, "Total"));
			Set(blackout, "StuckCountText", Multi(fanfare, "Sevens"));
			Set(blackout, "BaseText", Multi(fanfare, "Base"));
			Set(blackout, "BlackoutText", Multi(fanfare, "Bonus"));
			blackout.ContinueButton = UIButton(fanfare, "ContinueButton", "Continue");
			fanfare.SetActive(false);
			Set(stuck, "BaseFanfare", baseFanfare);
			Set(stuck, "BlackoutFanfare", blackout);

			Set(freeTrigger, "SymbolId", Star);
			// The match count and spin count are given as one-element arrays side by side: 3 stars
			// at index 0 with 10 spins at index 0, the figures the paytable's Stars line gives.
			Set(freeTrigger, "MatchCounts", new uint[] { 3 });
			Set(freeTrigger, "SpinsPerMatch", new[] { 10 });
			Set(freeTrigger, "SpinStartPriority", 1);
			Set(freeTrigger, "ReelLandedPriority", 1);
			Set(freeTrigger, "SpinCompletePriority", 1);
			// Stars enter free spins directly through toFree, unlike balls, which go through the
			// light stop first.
			Set(freeTrigger, "StateTransition", toFree);
			Set(freeTrigger, "FreeSlot", freeSpins);
			// The two digit texts sit under the SpinsWon object made in the free-spin section, so
			// they show inside that phase.
			Set(freeTrigger, "TensText", Multi(won, "Tens"));
			Set(freeTrigger, "OnesText", Multi(won, "Ones"));

			// ---- the light stop: a light runs round the marquee, then it flashes ----
			GameObject light = Child(root, "LightStop");
			LightStopGamePhase lightStop = light.AddComponent<LightStopGamePhase>();
			Set(lightStop, "Light", Child<SpriteRenderer>(light, "Light"));
			GameObject colour = Child(light, "ColorSource");
			colour.AddComponent<SpriteRenderer>().color = Color.yellow;
			Set(lightStop, "ColorSource", colour.AddComponent<LightColorSource>());
			// At these values the run is twelve steps of a tenth of a second each.
			Set(lightStop, "StepSeconds", 0.1f);
			Set(lightStop, "Steps", 12);
			// Six anchors at x = i - 2.5 lie at -2.5, -1.5, -0.5, 0.5, 1.5 and 2.5, centred on the
			// light stop's origin and all at height 4.
			for (int i = 0; i < 6; i += 1)
			{
				Child<LightAnchor>(light, "Anchor" + i).transform.localPosition = new Vector3(i - 2.5f, 4f, 0f);
			}
			// Its one entry fires the Marquee animator's Flash trigger. Marked maps that trigger
			// to a two-second "Bowling Bonus!" text, after which the animator goes back to Idle.
			LightStopAnimationTrigger flash = light.AddComponent<LightStopAnimationTrigger>();
			// the marquee stays on over the phases, so its flash plays on into the bowling
			Set(flash, "AnimatorTriggers", new[] { new MultipleAnimationsTriggerBehavior.AnimatorTrigger { Animator = Marked(root, "Marquee", "Flash", "Bowling Bonus!"), Trigger = "Flash" } });

			// ---- the bowling bonus: one tenth frame ----
			GameObject bowl = Child(root, "Bowling");
			SlingshotBowling bowling = bowl.AddComponent<SlingshotBowling>();
			BowlingPayoutCalculation bowlingPayout = bowl.AddComponent<BowlingPayoutCalculation>();
			SlingshotBowlingInitialization init = bowl.AddComponent<SlingshotBowlingInitialization>();
			// the intro animation's last event is EnableBowling
			AnimatorController intro = Controller(1f, "Intro");
			intro.AddState("Ready", 1f, new AnimationEvent { Method = "EnableBowling" });
			intro.AddExitTransition("Intro", "Ready");
			bowl.AddComponent<Animator>().runtimeAnimatorController = intro;
			GameObject ball = Child(bowl, "Ball");
			SlingshotProjectile projectile = ball.AddComponent<SlingshotProjectile>();
			// The tracker is a sibling of the ball under bowl, not its child.
			Set(projectile, "Tracker", Child(bowl, "Tracker").transform);
			Set(projectile, "PinRadius", 0.8f);
			GameObject pins = Child(bowl, "Pins");
			// rows 0.5 apart from z = 10, pins 0.5 apart across x
			int n = 1;
			// Row r holds r + 1 pins, so four rows give 1 + 2 + 3 + 4 = 10 pins. In row 3, x runs
			// (0 - 1.5) * 0.5 = -0.75 to (3 - 1.5) * 0.5 = 0.75, and z runs 10, 10.5, 11, 11.5
			// down the rows.
			for (int row = 0; row < 4; row += 1)
			{
				for (int p = 0; p <= row; p += 1)
				{
					// The post-increment names the pins Pin1 to Pin10 in build order, starting
					// with the single pin at z = 10.
					Child<Pin>(pins, "Pin" + n++).transform.localPosition = new Vector3((p - row / 2f) * 0.5f, 0f, 10f + row * 0.5f);
				}
			}
			GameObject main = Child(bowl, "MainScoreboard");
			GameObject viewer = Child(bowl, "PinViewer");
			// The main and viewer objects go both to the initialization and, through Scoreboard
			// below, into the bowling's two scoreboards.
			Set(init, "MainScoreboad", main);
			Set(init, "PinViewer", viewer);
			Set(bowling, "Projectile", projectile);
			Set(bowling, "PinsContainer", pins);
			Set(bowling, "MinimumDisplacementToScore", 0.3f);
			Set(bowling, "SecondsAfterReload", 0.5f);
			Set(bowling, "FanfareDisplaySeconds", 1.5f);
			Set(bowling, "ResetSecondsAfterLaunch", 2f);
			// Each Scoreboard call makes its own controller and three cell animators, so the two
			// boards have separate animators.
			Set(bowling, "Scoreboards", new[] { Scoreboard(main), Scoreboard(viewer) });
			GameObject banner = Child(bowl, "Fanfare");
			banner.AddComponent<TextMeshPro>();
			Set(bowling, "FanfareOpenText", Child<TextMeshPro>(banner, "Pins"));
			// Open shows no mark. Spare and Strike show their word and, on entry, send
			// TriggerAnimatorsForKey with their own name; the message reaches the
			// KeyedAnimatorTriggers added to this same banner object below. Reset moves to
			// Cleared, which blanks the text.
			AnimatorController marks = Controller(1f, "Idle");
			marks.AddState("Open", 1f);
			marks.AddState("Spare", 1f, new Mark { Text = "SPARE!" }, new AnimationEvent { Method = "TriggerAnimatorsForKey", Argument = "Spare" });
			marks.AddState("Strike", 1f, new Mark { Text = "STRIKE!" }, new AnimationEvent { Method = "TriggerAnimatorsForKey", Argument = "Strike" });
			marks.AddState("Cleared", 0f, new Mark { Text = "" });
			foreach (string trigger in new[] { "Open", "Spare", "Strike" })
			{
				// Each trigger enters its state from any state, so a new mark replaces the
				// previous one without going back through Idle.
				marks.AddTransition("Any", trigger, AnimatorCondition.Trigger(trigger));
			}
			marks.AddTransition("Any", "Cleared", AnimatorCondition.Trigger("Reset"));
			Animator fanfareAnimator = banner.AddComponent<Animator>();
			fanfareAnimator.runtimeAnimatorController = marks;
			Set(bowling, "FanfareAnimator", fanfareAnimator);
			// keyed by the fanfare's animation events: the crowd cheers a strike, claps a spare
			AnimatorController crowdController = Controller(1f, "Quiet");
			// Both crowd states run two seconds and write their line through Mark onto the crowd's
			// TextMeshPro.
			crowdController.AddState("Cheer", 2f, new Mark { Text = "The crowd cheers" });
			crowdController.AddState("Clap", 2f, new Mark { Text = "The crowd claps" });
			crowdController.AddTransition("Any", "Cheer", AnimatorCondition.Trigger("Cheer"));
			crowdController.AddTransition("Any", "Clap", AnimatorCondition.Trigger("Clap"));
			GameObject crowd = Child(bowl, "Crowd");
			crowd.AddComponent<TextMeshPro>();
			Animator crowdAnimator = crowd.AddComponent<Animator>();
			crowdAnimator.runtimeAnimatorController = crowdController;
			// The pairs become two entries, Strike → Cheer and Spare → Clap, each firing the crowd
			// animator.
			Set(banner.AddComponent<KeyedAnimatorTriggers>(), "AnimatorTriggers", Keyed(crowdAnimator, "Strike", "Cheer", "Spare", "Clap"));
			fanfare = Child(bowl, "BaseFanfare");
			BowlingPayoutFanfare bowlingFanfare = fanfare.AddComponent<BowlingPayoutFanfare>();
			Set(bowlingFanfare, "TotalPayoutText", Multi(fanfare, "Total"));
			bowlingFanfare.ContinueButton = UIButton(fanfare, "ContinueButton", "Continue");
			fanfare.SetActive(false);
			fanfare = Child(bowl, "PerfectGameFanfare");
			PerfectGameBowlingPayoutFanfare perfect = fanfare.AddComponent<PerfectGameBowlingPayoutFanfare>();
			Child<TextMeshPro>(fanfare, "Title").text = "Perfect Game!";
			Set(perfect, "TotalPayoutText", Multi(fanfare, "Total"));
			Set(perfect, "BaseText", Multi(fanfare, "Base"));
			Set(perfect, "BlackoutText", Multi(fanfare, "Bonus"));
			perfect.ContinueButton = UIButton(fanfare, "ContinueButton", "Continue");
			fanfare.SetActive(false);
			// The 20 and the 10 match the perfect-game multiple and the divisor in the paytable's
			// Balls line; change them together.
			Set(bowlingPayout, "PerfectGameTotalBetMultiplier", 20f);
			// The payout reads the base slot, since balls trigger bowling only from the base game.
			Set(bowlingPayout, "TriggeringSlot", slot);
			Set(bowlingPayout, "TotalBetPayoutReductionFactor", 10f);
			Set(bowlingPayout, "BaseFanfare", bowlingFanfare);
			Set(bowlingPayout, "PerfectGameFanfare", perfect);

			Set(bowlTrigger, "SymbolId", Ball);
			// Three balls is the count the paytable's Balls line gives.
			Set(bowlTrigger, "MatchCount", 3);
			Set(bowlTrigger, "TriggerPriority", 1);
			// This points at toLight, not toBowl: the light stop plays first, and its transition's
			// Then carries on into bowling.
			Set(bowlTrigger, "StateTransition", toLight);

			Set(toFree, "From", base_);
			Set(toFree, "To", freeSpins);
			Set(toBowl, "From", base_);
			Set(toBowl, "To", bowling);
			Set(toLight, "From", base_);
			Set(toLight, "To", lightStop);
			// toBowl is referenced nowhere else in this method, so in this wiring bowling is
			// reached only after the light stop.
			Set(toLight, "Then", toBowl);

			// ---- the paytable ----
			GameObject pays = Child(root, "Paytable");
			GameObject table = Child(pays, "Table");
			// The dialog sits on the pays object, which stays active, while the table it shows
			// starts hidden below.
			Set(pays.AddComponent<PaytableDialog>(), "Paytable", table);
			Child<TextMeshPro>(table, "Lines").text = "Three of a kind on a row: 7 pays 50, BAR 10, Cherry 5 line bets";
			Child<TextMeshPro>(table, "Stars").text = "3 Stars: 10 free spins, sevens stick, each pays the total bet, all nine 10x more";
			Child<TextMeshPro>(table, "Balls").text = "3 Balls: bowling bonus, score x total bet / 10, perfect game 20x more";
			// Close calls Hide on the same PaytableDialog added to pays above.
			UIButton(table, "CloseButton", "Close").onClick.AddListener(pays.GetComponent<PaytableDialog>().Hide);
			table.SetActive(false);

			// Only the base phase stays active, so the scene opens on the base game.
			free.SetActive(false);
			light.SetActive(false);
			bowl.SetActive(false);
		}

		// a slot's reels: its symbols (their line pays times pays), strips and nine symbol texts
		// (Reel1/Row1 ... Reel3/Row3)
		static SlotBehavior Reels(GameObject go, uint[][] strips, int pays)
		{
			// Precondition: at most three strips. The nine texts are indexed reel * 3 + row, and
			// VisibleReelSymbols is fixed at three per reel, so a fourth reel would overrun the
			// array.
			SlotConfig.ReelStrip[] reelStrips = new SlotConfig.ReelStrip[strips.Length];
			TextMeshPro[] texts = new TextMeshPro[9];
			for (int reel = 0; reel < strips.Length; reel += 1)
			{
				reelStrips[reel] = new SlotConfig.ReelStrip { SymbolIds = strips[reel] };
				GameObject column = Child(go, "Reel" + (reel + 1));
				for (int row = 0; row < 3; row += 1)
				{
					// Indexing goes reel by reel: reel 2 (index 1), row 3 (index 2) lands at 1 * 3
					// + 2 = 5, the text at Reel2/Row3.
					texts[reel * 3 + row] = Child<TextMeshPro>(column, "Row" + (row + 1));
				}
			}
			SlotConfig config = go.AddComponent<SlotConfig>();
			Set(config, "config", new SlotConfig.Configuration { VisibleReelSymbols = new[] { 3, 3, 3 }, ReelStrips = reelStrips });
			SlotBehavior slot = go.AddComponent<SlotBehavior>();
			// Star is the scatter. Star and Ball set no Pay, so they keep the field's default, and
			// Ball is neither a scatter nor a paying symbol.
			Set(slot, "Symbols", new[] {
				new Symbol { Id = Seven, Name = "7", Pay = 50 * pays },
				new Symbol { Id = Bar, Name = "BAR", Pay = 10 * pays },
				new Symbol { Id = Cherry, Name = "Cherry", Pay = 5 * pays },
				new Symbol { Id = Star, Name = "Star", IsScatter = true },
				new Symbol { Id = Ball, Name = "Ball" },
			});
			Set(slot, "SymbolTexts", texts);
			// Both slots built here share this line bet of 100.
			Set(slot, "LineBet", 100);
			Set(slot, "ReelStopSeconds", 0.3f);
			return slot;
		}

		// a UI button with its label
		static Button UIButton(GameObject parent, string name, string label)
		{
			// The label child is made before the Button is added, and the Button itself goes on
			// the named object.
			GameObject go = Child(parent, name);
			Child<TextMeshPro>(go, "Label").text = label;
			return go.AddComponent<Button>();
		}

		// a number shown with its shadow copy
		static MultiTextMeshPro Multi(GameObject parent, string name)
		{
			GameObject go = Child(parent, name);
			MultiTextMeshPro multi = go.AddComponent<MultiTextMeshPro>();
			// The first text sits on the object itself and the second on its Shadow child, in that
			// order in the array.
			Set(multi, "Texts", new[] { go.AddComponent<TextMeshPro>(), Child<TextMeshPro>(go, "Shadow") });
			return multi;
		}

		// a scoreboard: the score and three bowl cells, each a text with its mark animation
		static TenthFrameScoreboard Scoreboard(GameObject parent)
		{
			GameObject go = Child(parent, "Scoreboard");
			TenthFrameScoreboard board = go.AddComponent<TenthFrameScoreboard>();
			Set(board, "ScoreText", Child<TextMeshPro>(go, "Score"));
			TextMeshPro[] texts = new TextMeshPro[3];
			Animator[] animators = new Animator[3];
			// One controller serves all three cell animators on this board. Open has no Mark, so
			// entering it leaves the cell's text as it was, and Reset returns a cell to Empty.
			AnimatorController cell = Controller(0.5f, "Empty");
			cell.AddState("Open", 0.5f);
			cell.AddState("Spare", 0.5f, new Mark { Text = "/" });
			cell.AddState("Strike", 0.5f, new Mark { Text = "X" });
			foreach (string trigger in new[] { "Open", "Spare", "Strike" })
			{
				cell.AddTransition("Any", trigger, AnimatorCondition.Trigger(trigger));
			}
			cell.AddTransition("Any", "Empty", AnimatorCondition.Trigger("Reset"));
			for (int i = 0; i < 3; i += 1)
			{
				texts[i] = Child<TextMeshPro>(go, "Bowl" + (i + 1));
				animators[i] = texts[i].gameObject.AddComponent<Animator>();
				animators[i].runtimeAnimatorController = cell;
			}
			Set(board, "FrameScoreTexts", texts);
			Set(board, "FrameScoreAnimators", animators);
			return board;
		}

		// a text whose animator shows text for two seconds in the state named like its trigger
		static Animator Marked(GameObject parent, string name, string trigger, string text)
		{
			GameObject go = Child(parent, name);
			go.AddComponent<TextMeshPro>();
			// Each call makes a fresh controller. Idle's Mark blanks the text whenever the
			// animator returns there after the two-second state.
			AnimatorController controller = new AnimatorController();
			controller.AddState("Idle", 1f, new Mark { Text = "" });
			controller.AddState(trigger, 2f, new Mark { Text = text });
			controller.AddTransition("Any", trigger, AnimatorCondition.Trigger(trigger));
			controller.AddExitTransition(trigger, "Idle");
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			return animator;
		}

		// KeyedAnimatorTriggers' entries (private serialized types): key, trigger, key, trigger...
		static object Keyed(Animator animator, params string[] keysAndTriggers)
		{
			// The nested types are private, so they are looked up with NonPublic. If either is
			// renamed, GetNestedType returns null and Array.CreateInstance throws.
			System.Type keyedType = typeof(KeyedAnimatorTriggers).GetNestedType("KeyedAnimatorTrigger", System.Reflection.BindingFlags.NonPublic);
			System.Type triggerType = typeof(KeyedAnimatorTriggers).GetNestedType("AnimatorTrigger", System.Reflection.BindingFlags.NonPublic);
			// Integer division drops an odd trailing key: five strings make two entries.
			System.Array entries = System.Array.CreateInstance(keyedType, keysAndTriggers.Length / 2);
			for (int i = 0; i < entries.Length; i += 1)
			{
				// Passing true to CreateInstance allows a non-public constructor on the private
				// nested types.
				object trigger = System.Activator.CreateInstance(triggerType, true);
				Set(trigger, "Animator", animator);
				Set(trigger, "Trigger", keysAndTriggers[i * 2 + 1]);
				// Each key gets its own one-element trigger array holding the single trigger made
				// above.
				System.Array triggers = System.Array.CreateInstance(triggerType, 1);
				triggers.SetValue(trigger, 0);
				object entry = System.Activator.CreateInstance(keyedType, true);
				Set(entry, "Key", keysAndTriggers[i * 2]);
				Set(entry, "AnimatorTriggers", triggers);
				entries.SetValue(entry, i);
			}
			return entries;
		}

		/// <summary>Art in an animation state: the animator's text shows Text while it plays.</summary>
		class Mark : StateMachineBehaviour
		{
			/// <summary>
			/// Every animator built here with Mark states sits on an object with a TextMeshPro: the
			/// marquee, the banner, the crowd and each scoreboard cell.
			/// </summary>
			public string Text;

			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				// The text is written only on entry, so a state without a Mark leaves the last
				// text in place.
				animator.GetComponent<TextMeshPro>().text = Text;
			}
		}

		/// <summary>An animation event at the start of the state: sends Method (with Argument).</summary>
		class AnimationEvent : StateMachineBehaviour
		{
			public string Method;
			public string Argument;

			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				// A null Argument takes the no-parameter SendMessage, as EnableBowling does, while
				// TriggerAnimatorsForKey gets its key string.
				if (Argument == null)
				{
					animator.SendMessage(Method);
				}
				else
				{
					animator.SendMessage(Method, Argument);
				}
			}
		}
	}
}
