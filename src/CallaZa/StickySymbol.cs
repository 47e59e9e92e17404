/*
 * Remembers, per reel, the rows where the configured symbol has landed, and on every later landing
 * of that reel replaces those rows with that symbol from SlotBehavior. The record is cleared on
 * enable, so it lasts as long as the component stays enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// The symbol sticks where it lands and stays there for the rest of the free spins.
    /// </summary>
    [RequireComponent (typeof (SlotBehavior))]
    public class StickySymbol : MonoBehaviour, ReelLandedAction, CompletableGameplayAction
    {
        [SerializeField] private uint SymbolId;
        [SerializeField] private int ReelLandedPriority;

        /// <summary>
        /// Per reel, which rows hold the stuck symbol.
        /// </summary>
        private readonly Dictionary <int, bool []> Stuck = new Dictionary <int, bool []> ();

        public int StuckCount { get; private set; }

        private void OnEnable ()
        {
            // Clearing here means each enable starts with nothing stuck.
            Stuck.Clear ();
            StuckCount = 0;
        }

        void ReelLandedAction.OnReelLanded (int reel, Symbol [] symbols, bool slammed)
        {
            bool [] stuck;
            // A reel's row array is sized by its first landing.
            if (!Stuck.TryGetValue (reel, out stuck))
            {
                stuck = new bool [symbols.Length];
                Stuck [reel] = stuck;
            }
            for (int row = 0; row < symbols.Length; row += 1)
            {
                // Stuck rows are replaced before the id check, so each row adds to StuckCount
                // once. For example, the symbol lands on reel 2, row 1: StuckCount goes to 1, and
                // on later landings that row shows the symbol without counting again.
                if (stuck [row])
                {
                    symbols [row] = GetComponent <SlotBehavior> ().SymbolForId (SymbolId);
                }
                else if (symbols [row].Id == SymbolId)
                {
                    stuck [row] = true;
                    StuckCount += 1;
                }
            }
        }

        int ReelLandedAction.Priority
        {
            get { return ReelLandedPriority; }
        }

        bool CompletableGameplayAction.Complete
        {
            get { return true; }
        }
    }
}
