using System.Collections;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// A light runs over the LightAnchors under this object, one step every StepSeconds, taking
    /// its colour from the ColorSource, and stops after Steps steps. Then the LightStoppedActions
    /// on this object run in priority order and the phase completes.
    /// </summary>
    public class LightStopGamePhase : GamePhase
    {
        [SerializeField] private SpriteRenderer Light;
        [SerializeField] private LightColorSource ColorSource;
        [SerializeField] private float StepSeconds = 0.1f;
        [SerializeField] private int Steps = 12;

        private void OnEnable ()
        {
            StartCoroutine (RunLight ());
        }

        private IEnumerator RunLight ()
        {
            LightAnchor [] anchors = GetComponentsInChildren <LightAnchor> ();
            for (int step = 0; step < Steps; step += 1)
            {
                // Waits first, so the anchors and the colour source are awake before the first step.
                yield return new WaitForSeconds (StepSeconds);
                Light.transform.position = anchors [step % anchors.Length].transform.position;
                Light.color = ColorSource.Color;
            }
            yield return SlotBehavior.RunActions <LightStoppedAction> (gameObject, a => a.Priority, a => a.OnLightStopped ());
            PhaseComplete ();
        }
    }
}
