using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CallaZa
{
    /// <summary>
    /// Moves the game from the base game into a phase. When the phase completes, its payout fanfare
    /// shows until its continue button is clicked, the payout goes into the chips and the base
    /// game comes back; or, where Then is set, the game goes on into Then's phase instead (a light
    /// stop before the bowling).
    /// </summary>
    public class StateTransition : MonoBehaviour
    {
        [SerializeField] private GameObject From;
        [SerializeField] private GamePhase To;
        [SerializeField] private StateTransition Then;

        public void Transition ()
        {
            From.SetActive (false);
            To.OnPhaseComplete += OnPhaseComplete;
            To.gameObject.SetActive (true);
        }

        private void OnPhaseComplete ()
        {
            To.OnPhaseComplete -= OnPhaseComplete;
            // the last phase ends the bonus: XP as the reel slot gives at the end of its free spins
            if (Then == null)
            {
                BackendFactory.GetBackendInstance ().AddEXP ((int) ExpManager.EXP_AMOUNT.SL_BONUS_END);
            }
            // Runs on the phase, which stays on until the end.
            To.StartCoroutine (Return ());
        }

        private IEnumerator Return ()
        {
            int payout = 0;
            GameObject fanfare = null;
            Button continueButton = null;

            FreeSpinsBehavior freeSpins = To as FreeSpinsBehavior;
            FreeSpinPayoutCalculation freeSpinCalculation = To.GetComponent <FreeSpinPayoutCalculation> ();
            if (freeSpins != null && freeSpinCalculation != null)
            {
                payout = freeSpins.Payout;
                fanfare = freeSpinCalculation.PayoutFanfare.gameObject;
                continueButton = freeSpinCalculation.PayoutFanfare.ContinueButton;
            }
            SlingshotBowling bowling = To as SlingshotBowling;
            if (bowling != null)
            {
                payout = bowling.Payout;
                BowlingPayoutFanfare bowlingFanfare = To.GetComponent <BowlingPayoutCalculation> ().PayoutFanfare;
                fanfare = bowlingFanfare.gameObject;
                continueButton = bowlingFanfare.ContinueButton;
            }

            if (fanfare != null)
            {
                bool continued = false;
                UnityAction onContinue = () => continued = true;
                fanfare.SetActive (true);
                continueButton.onClick.AddListener (onContinue);
                yield return new WaitUntil (() => continued);
                continueButton.onClick.RemoveListener (onContinue);
                fanfare.SetActive (false);
            }
            if (payout > 0)
            {
                BackendFactory.GetBackendInstance ().AddBalance (payout, null);
            }

            if (Then != null)
            {
                Then.Transition ();
            }
            else
            {
                From.SetActive (true);
            }
            To.gameObject.SetActive (false);
        }
    }
}
