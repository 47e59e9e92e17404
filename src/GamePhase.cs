/*
 * Base for game phases: PhaseComplete raises OnPhaseComplete for any subscribers and does nothing
 * when there are none.
 */
using CallaZa;
using UnityEngine;

public abstract class GamePhase : MonoBehaviour
{
    public event PhaseCompleted OnPhaseComplete;

    public void PhaseComplete ()
    {
        if (OnPhaseComplete != null)
        {
            OnPhaseComplete.Invoke ();
        }
    }

    public delegate void PhaseCompleted ();
}
