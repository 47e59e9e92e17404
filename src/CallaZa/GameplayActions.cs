using System.Collections.Generic;

namespace CallaZa
{
    /// <summary>
    /// A feature that the slot calls and then waits on until Complete is true before it calls the
    /// next one.
    /// </summary>
    public interface CompletableGameplayAction
    {
        bool Complete { get; }
    }

    // Each action below is called in ascending Priority order among the components of its object.

    public interface SpinStartAction
    {
        int Priority { get; }
        void OnSpinStart ();
    }

    public interface ReelLandedAction
    {
        int Priority { get; }
        /// <summary>
        /// Symbols are the reel's visible symbols, top to bottom; a change to the array changes
        /// what the reel shows and pays.
        /// </summary>
        void OnReelLanded (int reel, Symbol [] symbols, bool slammed);
    }

    public interface SpinCompleteAction
    {
        int Priority { get; }
        void OnSpinComplete ();
    }

    public interface LightStoppedAction
    {
        int Priority { get; }
        void OnLightStopped ();
    }

    public interface TransitionPendingAction
    {
        int Priority { get; }
        void OnTransitionPending ();
    }

    public interface TransitionCompleteAction
    {
        int Priority { get; }
        void OnTransitionComplete ();
    }

    /// <summary>
    /// Asked after each spin; the ready trigger of lowest Priority moves the game into its phase.
    /// </summary>
    public interface GamePhaseTransitionTrigger
    {
        int Priority { get; }
        bool Ready { get; }
        void Transition ();
    }

    public interface FreeSpinPayoutCalculation
    {
        int Calculate ();
        void AddAnalyticsPayoutProperties (Dictionary<string, string> properties);
        /// <summary>
        /// The fanfare that Calculate filled in.
        /// </summary>
        FreeSpinPayoutFanfare PayoutFanfare { get; }
    }

    public interface StuckSymbolPayoutProperties
    {
        int PayoutForPosition (int row, int col);
    }
}
