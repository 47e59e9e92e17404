/*
 * Turns the bowling phase's final score into a credit payout scaled by the triggering slot's total
 * bet, and picks the fanfare that shows it. A perfect 300 adds a bonus and uses the perfect-game
 * fanfare, while any other score uses the base one. PayoutFanfare is set only by Calculate, so it
 * is null until the first call.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CallaZa
{
    public class BowlingPayoutCalculation : MonoBehaviour
    {
        [SerializeField] private float PerfectGameTotalBetMultiplier;
        [SerializeField] private SlotBehavior TriggeringSlot;
        [SerializeField] private float TotalBetPayoutReductionFactor;

        [SerializeField] private BowlingPayoutFanfare BaseFanfare;
        [SerializeField] private PerfectGameBowlingPayoutFanfare PerfectGameFanfare;

        private SlingshotBowling Bowling;

        public BowlingPayoutFanfare PayoutFanfare { get; private set; }

        private void Awake ()
        {
            Bowling = GetComponent <SlingshotBowling>();
        }

        public int Calculate ()
        {
            int playerScore = Bowling.FinalScore;
            // The product is divided by a float and the int cast truncates; a score of 265, a
            // total bet of 100 and a factor of 10 give 2650.
            int payout = (int)((playerScore * TriggeringSlot.TotalBet) / TotalBetPayoutReductionFactor);

            if (playerScore == 300)
            {
                int blackoutBonus = PerfectGameBonus;
                PerfectGameFanfare.SetPayout (payout, blackoutBonus);
                PayoutFanfare = PerfectGameFanfare;
                payout += blackoutBonus;
            }
            else
            {
                BaseFanfare.SetPayout (payout);
                PayoutFanfare = BaseFanfare;
            }
            return payout;
        }

        /// <summary>
        /// The total bet times the configured multiplier, truncated; a bet of 100 and a multiplier
        /// of 50 give 5000.
        /// </summary>
        private int PerfectGameBonus
        {
            get
            {
                return (int)(TriggeringSlot.TotalBet * PerfectGameTotalBetMultiplier);
            }
        }
    }
}
