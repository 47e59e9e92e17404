/*
 * Plays this object's configured animations when the light-stop phase reports that the light
 * stopped, at the configured priority, and always reports itself complete.
 */
using UnityEngine;

namespace CallaZa
{
	[RequireComponent(typeof(LightStopGamePhase))]
	public class LightStopAnimationTrigger : MultipleAnimationsTriggerBehavior, LightStoppedAction, CompletableGameplayAction
	{
		[SerializeField] private int LightStoppedPriority;

		void LightStoppedAction.OnLightStopped()
		{
			TriggerAnimations();
		}

		int LightStoppedAction.Priority
		{
			get { return LightStoppedPriority; }
		}

		bool CompletableGameplayAction.Complete
		{
			get { return true; }
		}
	}
}
