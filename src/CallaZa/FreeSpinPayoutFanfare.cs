/*
 * Fanfare views for the free-spin payout: the base writes the total, and the stuck-symbol subclass
 * also writes the stuck count when a text for it is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa
{
    public class FreeSpinPayoutFanfare : MonoBehaviour
    {
        [SerializeField] private MultiTextMeshPro TotalPayoutText;
        [SerializeField] public Button ContinueButton;

        public void SetPayout (long amount)
        {
            TotalPayoutText.SetText (amount.ToString ("N0"));
        }
    }

    public class StuckSymbolFreeSpinFanfare : FreeSpinPayoutFanfare
    {
        [SerializeField] private MultiTextMeshPro StuckCountText;


        public void SetPayout(long totalAmount, long stuckCount)
        {
            SetPayout(totalAmount);
            // The count text is optional; with none assigned, only the total is shown.
            if (StuckCountText != null) {
                StuckCountText.SetText(stuckCount.ToString("N0"));
            }
        }
    }
}
