/*
 * Shows the blackout variant of the stuck-symbol free-spin payout: the base class writes the
 * combined total and stuck count, then the base and blackout parts go into their own texts.
 */
using UnityEngine;

namespace CallaZa {
    public class BlackoutStuckSymbolFreeSpinFanfare : StuckSymbolFreeSpinFanfare {
        [SerializeField] private MultiTextMeshPro BaseText;
        [SerializeField] private MultiTextMeshPro BlackoutText;

        public void SetPayout(long baseAmount, long blackoutAmount, int stuckCount) {
            SetPayout(baseAmount + blackoutAmount, stuckCount);
            BaseText.SetText(baseAmount.ToString("N0"));
            BlackoutText.SetText(blackoutAmount.ToString("N0"));
        }
    }
}
