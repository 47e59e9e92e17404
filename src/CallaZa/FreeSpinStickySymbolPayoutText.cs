/*
 * On each enable, fills the attached TextMeshPro with the slot's total bet times the stuck-symbol
 * multiplier, formatted with group separators and no decimals.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent (typeof (TMPro.TextMeshPro))]
    public class FreeSpinStickySymbolPayoutText : MonoBehaviour
    {
        [SerializeField] private SlotBehavior Slot;
        [SerializeField] private StuckSymbolFreeSpinPayoutCalculation StuckSymbolPayout;

        private void OnEnable ()
        {
            GetComponent <TMPro.TextMeshPro>().text = (Slot.TotalBet * StuckSymbolPayout.StuckSymbolTotalBetMultiplier).ToString ("N0");
        }
    }
}
