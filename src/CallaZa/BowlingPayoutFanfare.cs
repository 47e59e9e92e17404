/*
 * Fanfare views for the bowling payout: the base shows one total, and the perfect-game subclass
 * also splits it into base and bonus texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CallaZa
{
    public class BowlingPayoutFanfare : MonoBehaviour
    {
        [SerializeField] private MultiTextMeshPro TotalPayoutText;
        [SerializeField] public Button ContinueButton;

        public void SetPayout (long amount)
        {
            TotalPayoutText.SetText (amount.ToString ("N0"));
        }
    }

    public class PerfectGameBowlingPayoutFanfare : BowlingPayoutFanfare
    {
        [SerializeField] private MultiTextMeshPro BaseText;
        [SerializeField] private MultiTextMeshPro BlackoutText;

        public void SetPayout (long baseAmount, long blackoutAmount)
        {
            // With one argument this resolves to the inherited overload, so the total text shows
            // the sum; 2650 and 5000 show 7,650.
            SetPayout (baseAmount + blackoutAmount);
            BaseText.SetText (baseAmount.ToString ("N0"));
            BlackoutText.SetText (blackoutAmount.ToString ("N0"));
        }
    }
}
