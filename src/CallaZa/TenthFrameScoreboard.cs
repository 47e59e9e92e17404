/*
 * Draws the tenth-frame scoreboard: a running total, plus one text and one animator per bowl.
 * SlingshotBowling drives it with bowl indexes 0 to 2, which must exist in both arrays.
 */
using System;
using UnityEngine;

namespace CallaZa
{
    public class TenthFrameScoreboard : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshPro ScoreText;
        [SerializeField] private TMPro.TextMeshPro [] FrameScoreTexts;
        [SerializeField] private Animator [] FrameScoreAnimators;
        [SerializeField] private string SpareTrigger = "Spare";
        [SerializeField] private string StrikeTrigger = "Strike";
        [SerializeField] private string OpenTrigger = "Open";

        private void OnEnable ()
        {
            Reset ();
        }

        public void Reset ()
        {
            // Also runs on every enable. It blanks the bowl texts and sends a fixed Reset trigger,
            // which, unlike the other triggers, cannot be configured.
            Array.ForEach (FrameScoreTexts, fst => fst.text = string.Empty);
            Array.ForEach (FrameScoreAnimators, fsa => fsa.SetTrigger ("Reset"));
        }

        public void SetScore (int score)
        {
            ScoreText.text = score.ToString("N0");
        }

        /// <summary>
        /// Only an open bowl writes a number; spares and strikes fire their trigger and leave the
        /// text as Reset left it.
        /// </summary>
        public void MarkOpen (int bowl, int score)
        {
            FrameScoreTexts [bowl].text = score.ToString("N0");
            FrameScoreAnimators [bowl].SetTrigger (OpenTrigger);
        }

        public void MarkSpare (int bowl)
        {
            FrameScoreAnimators [bowl].SetTrigger (SpareTrigger);
        }

        public void MarkStrike (int bowl)
        {
            FrameScoreAnimators [bowl].SetTrigger (StrikeTrigger);
        }
    }
}
