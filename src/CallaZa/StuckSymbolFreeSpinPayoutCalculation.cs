/*
 * Computes the free-spin payout from the symbols left stuck by the StickySymbol component. Each
 * stuck symbol pays the same share of the total bet, and filling every visible position adds a
 * blackout bonus. Calculate also fills the base or blackout fanfare and stores it in PayoutFanfare
 * for the caller to show.
 */
using System;
using UnityEngine;
using TorvoNo;
using System.Collections.Generic;

namespace CallaZa
{
    [RequireComponent(typeof(StickySymbol), typeof(SlotBehavior))]
    public class StuckSymbolFreeSpinPayoutCalculation : MonoBehaviour, FreeSpinPayoutCalculation, StuckSymbolPayoutProperties {
        [SerializeField] public float StuckSymbolTotalBetMultiplier;
        [SerializeField] public float BlackoutBonusTotalBetMultiplier;

        [SerializeField] private StuckSymbolFreeSpinFanfare BaseFanfare;
        [SerializeField] private BlackoutStuckSymbolFreeSpinFanfare BlackoutFanfare;

        private SlotBehavior Slot;
        private StickySymbol StickySymbol;

        public FreeSpinPayoutFanfare PayoutFanfare { get; private set; }

        private void Awake() {
            Slot = GetComponent<SlotBehavior>();
            StickySymbol = GetComponent<StickySymbol>();
        }

        public int Calculate() {
            int stuckCount = StickySymbol.StuckCount;
            // Every position pays the same because PayoutForPosition ignores its arguments. The
            // per-symbol amount is truncated before it is multiplied, so a 0.25 multiplier on a
            // bet of 10 pays 2 each.
            int payout = stuckCount * PayoutForPosition(0, 0);

			int visibleSymbols = 0;
            // Sums the visible rows of every reel; five reels of three give 15, the stuck count
            // needed for a blackout.
            Array.ForEach(GetComponent<SlotConfig>().Config.VisibleReelSymbols, vis => visibleSymbols += vis);
			
			if (stuckCount == visibleSymbols) {
                int blackoutBonus = BlackoutBonus;
                BlackoutFanfare.SetPayout(payout, blackoutBonus, stuckCount);
                PayoutFanfare = BlackoutFanfare;
				payout += blackoutBonus;
            }
            else {
                BaseFanfare.SetPayout(payout, stuckCount);
                PayoutFanfare = BaseFanfare;
            }
            return payout;
        }

        void FreeSpinPayoutCalculation.AddAnalyticsPayoutProperties(Dictionary<string, string> props) {
            // The key must differ from every key already in the dictionary, because Dictionary.Add
            // throws on a duplicate.
            props.Add("total-stuck", StickySymbol.StuckCount.ToString());
        }

        public int PayoutForPosition(int row, int col) {
            return (int) (StuckSymbolTotalBetMultiplier * Slot.TotalBet);
        }

        private int BlackoutBonus {
            get {
                return (int)(Slot.TotalBet * BlackoutBonusTotalBetMultiplier);
            }
        }
    }
}
