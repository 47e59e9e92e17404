/*
 * Starts free spins when enough of one symbol lands in a spin. Each spin clears the count and
 * readiness, and every landed reel adds each matching symbol it shows. At spin complete the count
 * is looked up in MatchCounts. A hit adds the paired number of spins to the FreeSpinsBehavior,
 * shows that number split into tens and ones digits, and marks the trigger ready. Transition then
 * runs the state transition and logs the number of spins granted.
 */
using System;
using UnityEngine;
using TorvoNo;
using System.Collections.Generic;

namespace CallaZa
{
    [RequireComponent(typeof(SlotBehavior))]
    public class SymbolMatchFreeSpinTrigger : MonoBehaviour, GamePhaseTransitionTrigger, SpinStartAction, ReelLandedAction, SpinCompleteAction, CompletableGameplayAction
    {
        /// <summary>
        /// Parallel to MatchCounts: each entry is the number of spins for the count at the same
        /// index.
        /// </summary>
        [SerializeField] private int [] SpinsPerMatch;
        [SerializeField] private int SpinStartPriority;
        [SerializeField] private int SpinCompletePriority;
        [SerializeField] private int ReelLandedPriority;
        [SerializeField] private int TransitionPriority;
        [SerializeField] private uint SymbolId;
        [SerializeField] private uint [] MatchCounts;
        [SerializeField] private StateTransition StateTransition;
        [SerializeField] private FreeSpinsBehavior FreeSlot;
        [SerializeField] private MultiTextMeshPro TensText;
        [SerializeField] private MultiTextMeshPro OnesText;

        /// <summary>
        /// Counts every matching symbol rather than one per reel, so two on one reel add two.
        /// </summary>
        private uint MatchCount;
        /// <summary>
        /// Kept after a hit and read by Transition for analytics.
        /// </summary>
        private int TriggeredSpins;
        private bool TransitionReady;

        private void ResetReadyState ()
        {
            TransitionReady = false;
            MatchCount = 0;
        }

        public void Transition ()
        {
            StateTransition.Transition();
            AnalyticsHelper.LogSpecificGamePlayEvent("freespins.start", freeSpinStartProperties());
        }

        private Dictionary<string, string> freeSpinStartProperties() {
            return new Dictionary<string, string>() { {"amount", TriggeredSpins.ToString()} };
        }

        int GamePhaseTransitionTrigger.Priority
        {
            get { return TransitionPriority; }
        }

        public bool Ready
        {
            get { return TransitionReady; }
        }

        void SpinStartAction.OnSpinStart ()
        {
            // Clearing readiness here stops a hit from an earlier spin from starting a transition
            // after a later one.
            ResetReadyState ();
        }

        int SpinStartAction.Priority
        {
            get { return SpinStartPriority; }
        }

        int ReelLandedAction.Priority
        {
            get { return ReelLandedPriority; }
        }

        int SpinCompleteAction.Priority
        {
            get { return SpinCompletePriority; }
        }

        void SpinCompleteAction.OnSpinComplete ()
        {
            AddSpinsForMatchCount ();
        }

        public void OnReelLanded (int reel, Symbol [] symbols, bool slammed)
        {
            Array.ForEach (symbols, s =>
            {
                if (s.Id == SymbolId)
                {
                    MatchCount += 1;
                }
            });
        }

        private void AddSpinsForMatchCount ()
        {
            // The first index with an equal count wins; for MatchCounts {3, 4, 5} and
            // SpinsPerMatch {8, 10, 15}, four matches grant 10 spins.
            int index = Array.FindIndex (MatchCounts, c => MatchCount == c);
            if (index >= 0)
            {
                int spins = SpinsPerMatch [index];
                FreeSlot.AddFreeSpins (spins);

                TriggeredSpins = spins;
                // Below 10 the tens text is blanked, so 7 shows an empty tens digit and 7, while
                // 12 shows 1 and 2.
                if ( spins < 10 ) {
                    TensText.SetText (string.Empty);
                    OnesText.SetText (spins.ToString ("N0"));
                } else {
                    TensText.SetText ((spins / 10).ToString("N0"));
                    OnesText.SetText ((spins % 10).ToString ("N0"));
                }
                TransitionReady = true;
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get { return true; }
        }
    }
}
