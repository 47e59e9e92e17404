/*
 * Runs the free-spin phase on the same object as a SlotBehavior. Enabling it restores the slot's
 * starting symbols, Spin uses up one remaining spin before spinning, and other actions can add
 * spins. After each completed spin it checks whether the spins are used up. At zero it asks an
 * optional FreeSpinPayoutCalculation for the payout, logs it and ends the phase.
 */
using UnityEngine;
using TorvoNo;
using System.Collections.Generic;

namespace CallaZa
{
    [RequireComponent (typeof (SlotBehavior))]
    public class FreeSpinsBehavior : GamePhase, SpinCompleteAction, CompletableGameplayAction
    {
        [SerializeField] private TMPro.TextMeshPro FreeSpinsRemainingText;
        [SerializeField] private int SpinCompletePriority;

        private int remaining;
        private SlotBehavior BaseBehavior;

        public int Remaining
        {
            get { return remaining; }
            // The setter also refreshes the on-screen count, so every change to the remaining
            // spins should go through Remaining.
            private set
            {
                remaining = value;
                string text = remaining.ToString ();
                FreeSpinsRemainingText.text = text;
            }
        }

        public int Payout { get; set; }
        
        private void Awake ()
        {
			BaseBehavior = GetComponent <SlotBehavior>();
        }

        private void OnEnable ()
        {
            BaseBehavior.ResetToStartingSymbols ();
			BaseBehavior.ShowCurrentSymbols ();
        }

        public void OnSpinComplete ()
        {
            CheckComplete ();
        }

        public int Priority
        {
            get { return SpinCompletePriority; }
        }

        public void AddFreeSpins (int spins)
        {
            Remaining += spins;
        }

        public void Spin ()
        {
			// With no spins left the call does nothing, so the count is never taken below zero
			// here.
			if (Remaining <= 0) return;

			Remaining -= 1;
            BaseBehavior.Spin ();
        }

        public void Reset ()
        {
            Remaining = 0;
        }

        private void CheckComplete ()
        {
            // The count must be exactly zero; spins added by spin-complete actions that run before
            // this one keep the phase going.
            if (Remaining == 0)
            {
                // The calculation is looked up each time the spins run out; without one the phase
                // still ends and Payout keeps its old value.
                FreeSpinPayoutCalculation calculation = GetComponent<FreeSpinPayoutCalculation>();
                if (calculation != null) {
                    Payout = calculation.Calculate();
                    Dictionary<string, string> properties = new Dictionary<string, string>() {
                        { "payout", Payout.ToString() }
                    };
                    // The calculation appends its own keys to the same dictionary after the payout
                    // key is already in it.
                    calculation.AddAnalyticsPayoutProperties(properties);
					AnalyticsHelper.LogSpecificGamePlayEvent("freespins.complete", properties);
                }

                PhaseComplete ();
            }
        }

        bool CompletableGameplayAction.Complete
        {
            get { return true; }
        }
    }
}
