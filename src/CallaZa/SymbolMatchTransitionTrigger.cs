/*
 * Counts how often the configured symbol lands across all reels of one spin and reports Ready once
 * that count reaches MatchCount. Transition then hands over to the StateTransition.
 */
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Moves the game into its phase (the bowling bonus) when a spin shows the symbol at least
    /// MatchCount times.
    /// </summary>
    [RequireComponent (typeof (SlotBehavior))]
    public class SymbolMatchTransitionTrigger : MonoBehaviour, GamePhaseTransitionTrigger, SpinStartAction, ReelLandedAction, CompletableGameplayAction
    {
        [SerializeField] private uint SymbolId;
        [SerializeField] private int MatchCount;
        [SerializeField] private int TriggerPriority;
        [SerializeField] private StateTransition StateTransition;

        private int Matches;

        public int Priority
        {
            get { return TriggerPriority; }
        }

        public bool Ready
        {
            // For example, with MatchCount 3 and one match on each of three reels, the count
            // reaches 3 and this is Ready. A MatchCount of 0 or below is Ready with no matches.
            get { return Matches >= MatchCount; }
        }

        public void Transition ()
        {
            StateTransition.Transition ();
        }

        public void OnSpinStart ()
        {
            // The reset keeps matches from adding up across spins.
            Matches = 0;
        }

        public void OnReelLanded (int reel, Symbol [] symbols, bool slammed)
        {
            foreach (Symbol symbol in symbols)
            {
                if (symbol.Id == SymbolId)
                {
                    Matches += 1;
                }
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get { return true; }
        }
    }
}
