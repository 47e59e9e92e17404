/*
 * Plays a bonus bowling phase of up to three slingshot bowls and scores it as a tenth frame after
 * nine perfect ones. Each projectile launch starts a timed sequence: wait, count toppled or
 * displaced pins, show an open, spare or strike fanfare on the animator and every scoreboard,
 * rearrange the pins and reload. When the frame ends, the BowlingPayoutCalculation on the same
 * object computes the payout and the phase completes. SlingshotBowlingInitialization keeps the
 * scoreboard and pin viewer hidden until EnableBowling shows them and resets the lane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CallaZa
{
    public class SlingshotBowling : GamePhase
    {
        [SerializeField] private SlingshotProjectile Projectile;
        [SerializeField] private GameObject PinsContainer;
        [SerializeField] private float MinimumDisplacementToScore;
        [SerializeField] private float SecondsAfterReload;
        [SerializeField] private TMPro.TextMeshPro FanfareOpenText;
        [SerializeField] private Animator FanfareAnimator;
        [SerializeField] private float FanfareDisplaySeconds;
        
        [SerializeField] private TenthFrameScoreboard [] Scoreboards;
        [SerializeField] private float ResetSecondsAfterLaunch = 5f;

        /// <summary>
        /// Counts finished bowls; it still holds the current bowl's index while that bowl is
        /// scored, and rises only after the reload delay.
        /// </summary>
        private int Bowls;
        private Pin [] Pins;
        /// <summary>
        /// Marks pins counted in the first bowl of a spare attempt so they can be hidden for the
        /// next bowl.
        /// </summary>
        private bool [] ScoredPins;
        /// <summary>
        /// Pins counted in bowls 0 to 2; FinalScore weighs each by its position.
        /// </summary>
        private readonly int [] PinsScoredPerBowl = new int [3];
        
        private float DisplacementThreshold;
        /// <summary>
        /// True while the next bowl goes at the pins left after an open bowl.
        /// </summary>
        private bool IsSpare;

        private BowlingPayoutCalculation PayoutCalc;

        private void Awake ()
        {
            Pins = PinsContainer.GetComponentsInChildren <Pin>();
            ScoredPins = new bool [Pins.Length];
            PayoutCalc = GetComponent <BowlingPayoutCalculation>();
        }

        private void OnEnable ()
        {
            Projectile.gameObject.SetActive (true);
            // OnLaunched is subscribed on each enable and unsubscribed on disable, so re-enabling
            // the phase does not call Finish twice per launch.
            Projectile.OnLaunched += Finish;
            Bowls = 0;
            // Squared once so ShouldScore can compare with sqrMagnitude without a square root; a
            // minimum of 0.5 gives 0.25.
            DisplacementThreshold = MinimumDisplacementToScore * MinimumDisplacementToScore;
            IsSpare = false;
            Array.Clear (PinsScoredPerBowl, 0, PinsScoredPerBowl.Length);
            Array.ForEach (Scoreboards, sb => sb.Reset ());
            UpdateScoreText ();
        }

        private void OnDisable ()
        {
            Projectile.OnLaunched -= Finish;
        }

        private void Finish ()
        {
            StartCoroutine (TimedFinish ());
        }

        private IEnumerator TimedFinish ()
        {
            // Pins are counted only after this delay, so their positions at that moment decide the
            // score.
            yield return new WaitForSeconds (ResetSecondsAfterLaunch);

            int scored = ScorePins ();
            // Fewer than 10 means pins remain. The first such bowl opens a spare attempt, and the
            // next bowl is a spare only if it and the previous bowl add up to 10, as 7 then 3 do.
            if (scored < 10)
            {
                if (!IsSpare)
                {
                    IsSpare = true;
                    MarkOpen (scored);
                }
                else if (PinsScoredPerBowl [Bowls - 1] + scored == 10)
                {
                    IsSpare = false;
                    MarkSpare ();
                }
                else
                {
                    // A spare attempt that leaves pins standing closes the attempt, so the next
                    // bowl faces a full rack.
                    IsSpare = false;
                    MarkOpen (scored);
                }
            }
            else
            {
                // Ten or more is a strike, and IsSpare is left as it was.
                MarkStrike ();
            }

            yield return new WaitForSeconds (FanfareDisplaySeconds);
            FanfareAnimator.SetTrigger ("Reset");
            yield return ResetAndComplete ();
        }

        /// <summary>
        /// Shows the count on the fanfare and in this bowl's slot on every scoreboard.
        /// </summary>
        private void MarkOpen (int scored)
        {
            FanfareOpenText.text = scored.ToString("N0");
            FanfareAnimator.SetTrigger ("Open");

            Array.ForEach (Scoreboards, sb => sb.MarkOpen (Bowls, scored));
        }

        private void MarkSpare ()
        {
            FanfareAnimator.SetTrigger ("Spare");
            Array.ForEach (Scoreboards, sb => sb.MarkSpare (Bowls));
        }

        private void MarkStrike ()
        {
            FanfareAnimator.SetTrigger ("Strike");
            Array.ForEach (Scoreboards, sb => sb.MarkStrike (Bowls));
        }

        private IEnumerator ResetAndComplete ()
        {
            // The projectile stays hidden while the pins are rearranged and through the reload
            // delay.
            Projectile.gameObject.SetActive (false);
            SetupNextBowl ();
            yield return new WaitForSeconds (SecondsAfterReload);
            OnComplete ();
        }

        private void OnComplete ()
        {
            // Bowls advances only here, after ScorePins has stored this bowl under the old value.
            Bowls += 1;
            if (IsComplete ())
            {
                Payout = PayoutCalc.Calculate();
                PhaseComplete ();
                // Pins are reset after the listeners of the phase end have run.
                Array.ForEach ( Pins, p => p.Reset() );
            }
            else
            {
                Projectile.gameObject.SetActive (true);
                Projectile.Reload (SlingshotProjectile.TrackerControl.MATCH_TARGET_POSITION);
            }
        }

        private int ScorePins ()
        {
            int scored = 0;
            for (int i = 0; i < Pins.Length; i += 1)
            {
                if (ShouldScore (Pins [i]))
                {
                    scored += 1;
                    ScoredPins [i] = true;
                }
            }
            // Indexed by Bowls, which stays within 0 to 2 because IsComplete ends the frame after
            // the third bowl.
            PinsScoredPerBowl [Bowls] = scored;
            UpdateScoreText ();
            return scored;
        }

        private bool ShouldScore (Pin p)
        {
            // A pin counts if it is toppled or has moved at least MinimumDisplacementToScore from
            // its rest position.
            return p.IsToppled || (p.transform.localPosition - p.RestPosition).sqrMagnitude >= DisplacementThreshold;
        }

        private bool IsComplete ()
        {
            // A frame ends after three bowls, or after two that total under 10: 7 and 2 end it,
            // while 7 and 3, or a strike then 5, earn a third bowl.
            return Bowls >= 3 || ( Bowls == 2 && PinsScoredPerBowl [0] + PinsScoredPerBowl [1] < 10 );
        }

        private void UpdateScoreText ()
        {
            // Called after each count and on enable, so every scoreboard shows the running
            // FinalScore, which is 240 before any bowl.
            int score = FinalScore;
            Array.ForEach (Scoreboards, sb => sb.SetScore (score));
        }

        private void SetupNextBowl ()
        {
            // For a spare attempt every pin is reset but those already counted are hidden, leaving
            // only the standing ones; otherwise the full rack returns and the counted marks are
            // cleared.
            if (IsSpare)
            {
                for (int i = 0; i < ScoredPins.Length; i += 1)
                {
                    Pins[i].Reset();
                    if (ScoredPins [i])
                    {
                        Pins [i].gameObject.SetActive (false);
                    }
                }
            }
            else
            {
                Array.ForEach (Pins, p => p.Reset());
                Array.Clear (ScoredPins, 0, ScoredPins.Length);
            }
        }

        public void Reset ()
        {
            SetupNextBowl ();
            // Unlike the reload after a bowl, this one passes DO_NOTHING and does not change
            // whether the projectile is active.
            Projectile.Reload (SlingshotProjectile.TrackerControl.DO_NOTHING);
        }

        /// <summary>
        /// Each bowl is weighted by its position, the first three times and the second twice; bowls
        /// of 10, 5 and 5 give 285.
        /// </summary>
        public int FinalScore
        {
            get
            {
                // Assumes nine perfect frames worth 240 before this one. Example: bowls of 10, 10,
                // 10 give 300; bowls of 7 and 2 give 265.
                return 240 + 3 * PinsScoredPerBowl [0] + 2 * PinsScoredPerBowl [1] + PinsScoredPerBowl [2];
            }
        }

        /// <summary>
        /// Set only when the frame ends, from BowlingPayoutCalculation.Calculate.
        /// </summary>
        public int Payout { get; private set; }
    }

    /// <summary>
    /// Hides the main scoreboard and pin viewer whenever this component is enabled; EnableBowling
    /// shows them again and resets the pins and projectile.
    /// </summary>
    [RequireComponent (typeof (SlingshotBowling))]
    public class SlingshotBowlingInitialization : MonoBehaviour
    {
        [SerializeField] private GameObject MainScoreboad;
        [SerializeField] private GameObject PinViewer;

        private SlingshotBowling Bowling;

        private void Awake ()
        {
            Bowling = GetComponent <SlingshotBowling> ();
        }

        private void OnEnable ()
        {
            MainScoreboad.SetActive (false);
            PinViewer.SetActive (false);
        }

        public void EnableBowling ()
        {
            MainScoreboad.SetActive (true);
            PinViewer.SetActive (true);
            Bowling.Reset ();
        }
    }
}
