using System;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Sets a trigger on each of several animators at once.
    /// </summary>
    public abstract class MultipleAnimationsTriggerBehavior : MonoBehaviour
    {
        [SerializeField] private AnimatorTrigger [] AnimatorTriggers;

        [Serializable]
        public class AnimatorTrigger
        {
            public Animator Animator;
            public string Trigger;
        }

        protected void TriggerAnimations ()
        {
            Array.ForEach (AnimatorTriggers, at => at.Animator.SetTrigger (at.Trigger));
        }
    }
}
