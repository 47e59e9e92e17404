using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// The slot's core: a spin takes the total bet, lands the reels one after another, calls the
    /// features on this object through their actions and pays the lines. A line is a row across
    /// the reels and pays its symbol's Pay times the line bet when every reel shows the same
    /// symbol on it. After the spin, the ready transition trigger of lowest priority moves the
    /// game into its phase.
    /// </summary>
    [RequireComponent (typeof (SlotConfig))]
    public class SlotBehavior : MonoBehaviour
    {
        [SerializeField] private Symbol [] Symbols;
        /// <summary>
        /// One text per visible position, reel by reel, each reel top to bottom.
        /// </summary>
        [SerializeField] private TMPro.TextMeshPro [] SymbolTexts;
        [SerializeField] private int LineBet = 100;
        [SerializeField] private float ReelStopSeconds = 0.3f;

        private int [] Stops;
        private Symbol [][] CurrentSymbols;
        private bool TransitionPending;

        public bool Spinning { get; private set; }

        public int TotalBet
        {
            get { return LineBet * Lines; }
        }

        /// <summary>
        /// Looked up on use, so features may reset the reels before this slot's Awake.
        /// </summary>
        private SlotConfig.Configuration Config
        {
            get { return GetComponent <SlotConfig> ().Config; }
        }

        private int Lines
        {
            get { return Config.VisibleReelSymbols.Min (); }
        }

        private void Awake ()
        {
            ResetToStartingSymbols ();
            ShowCurrentSymbols ();
        }

        private void OnEnable ()
        {
            // Back from a phase: the transition that went pending on this slot is complete.
            if (TransitionPending)
            {
                TransitionPending = false;
                StartCoroutine (RunActions <TransitionCompleteAction> (gameObject, a => a.Priority, a => a.OnTransitionComplete ()));
            }
        }

        private void OnDisable ()
        {
            // Deactivation stops the spin's coroutine.
            Spinning = false;
        }

        public Symbol SymbolForId (uint id)
        {
            return Array.Find (Symbols, s => s.Id == id);
        }

        /// <summary>
        /// Puts every reel back at the start of its strip.
        /// </summary>
        public void ResetToStartingSymbols ()
        {
            Stops = new int [Config.ReelStrips.Length];
            CurrentSymbols = new Symbol [Stops.Length][];
            for (int reel = 0; reel < Stops.Length; reel += 1)
            {
                CurrentSymbols [reel] = SymbolsAtStop (reel);
            }
        }

        public void ShowCurrentSymbols ()
        {
            int position = 0;
            for (int reel = 0; reel < CurrentSymbols.Length; reel += 1)
            {
                foreach (Symbol symbol in CurrentSymbols [reel])
                {
                    SymbolTexts [position].text = symbol.Name;
                    position += 1;
                }
            }
        }

        /// <summary>
        /// Returns false when no spin starts: one is running, or the chips do not cover the bet.
        /// A slot that plays free spins takes no bet; as FreeSpinsBehavior counts a spin before it
        /// asks for it, a free spin asked for while one runs is given back.
        /// </summary>
        public bool Spin ()
        {
            FreeSpinsBehavior freeSpins = GetComponent <FreeSpinsBehavior> ();
            bool free = freeSpins != null;
            if (Spinning && free)
            {
                freeSpins.AddFreeSpins (1);
            }
            if (Spinning || (!free && BackendFactory.GetBackendInstance ().GetCurrentBalance () < TotalBet))
            {
                return false;
            }
            Spinning = true;
            if (!free)
            {
                BackendFactory.GetBackendInstance ().SubtractBalance (TotalBet);
            }
            StartCoroutine (SpinReels ());
            return true;
        }

        private IEnumerator SpinReels ()
        {
            yield return RunActions <SpinStartAction> (gameObject, a => a.Priority, a => a.OnSpinStart ());

            for (int reel = 0; reel < Stops.Length; reel += 1)
            {
                yield return new WaitForSeconds (ReelStopSeconds);
                Stops [reel] = UnityEngine.Random.Range (0, Config.ReelStrips [reel].SymbolIds.Length);
                Symbol [] symbols = SymbolsAtStop (reel);
                CurrentSymbols [reel] = symbols;
                int landed = reel;
                yield return RunActions <ReelLandedAction> (gameObject, a => a.Priority, a => a.OnReelLanded (landed, symbols, false));
                ShowCurrentSymbols ();
            }

            int win = Win ();
            if (win > 0)
            {
                // a charm's chip boost is paid on top of the win
                win += SlotBoosts.ApplyChipsWonBoost (win);
                BackendFactory.GetBackendInstance ().AddBalance (win, null);
            }

            yield return RunActions <SpinCompleteAction> (gameObject, a => a.Priority, a => a.OnSpinComplete ());

            Spinning = false;
            GamePhaseTransitionTrigger trigger = GetComponents <GamePhaseTransitionTrigger> ().Where (t => t.Ready).OrderBy (t => t.Priority).FirstOrDefault ();
            if (trigger != null)
            {
                TransitionPending = true;
                yield return RunActions <TransitionPendingAction> (gameObject, a => a.Priority, a => a.OnTransitionPending ());
                // a bonus starts: XP as the reel slot gives for its bonus's start
                BackendFactory.GetBackendInstance ().AddEXP ((int) ExpManager.EXP_AMOUNT.SL_BONUS_START);
                // Last: the transition turns this object off.
                trigger.Transition ();
            }
        }

        private Symbol [] SymbolsAtStop (int reel)
        {
            uint [] strip = Config.ReelStrips [reel].SymbolIds;
            Symbol [] symbols = new Symbol [Config.VisibleReelSymbols [reel]];
            for (int row = 0; row < symbols.Length; row += 1)
            {
                symbols [row] = SymbolForId (strip [(Stops [reel] + row) % strip.Length]);
            }
            return symbols;
        }

        private int Win ()
        {
            int win = 0;
            for (int row = 0; row < Lines; row += 1)
            {
                Symbol first = CurrentSymbols [0][row];
                if (CurrentSymbols.All (reel => reel [row].Id == first.Id))
                {
                    win += first.Pay * LineBet;
                }
            }
            return win;
        }

        /// <summary>
        /// Calls each action of type T on the object in ascending priority and waits until a
        /// completable one is Complete before the next.
        /// </summary>
        public static IEnumerator RunActions <T> (GameObject owner, Func <T, int> priority, Action <T> call) where T : class
        {
            foreach (T action in owner.GetComponents <T> ().OrderBy (priority).ToArray ())
            {
                call (action);
                CompletableGameplayAction completable = action as CompletableGameplayAction;
                if (completable != null && !completable.Complete)
                {
                    yield return new WaitUntil (() => completable.Complete);
                }
            }
        }
    }
}
