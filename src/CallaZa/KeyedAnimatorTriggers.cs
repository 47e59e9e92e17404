/*
 * Maps string keys to groups of animator triggers set in the inspector, and fires every trigger
 * listed under a key on request.
 */
using System;
using UnityEngine;

namespace CallaZa
{
    public class KeyedAnimatorTriggers : MonoBehaviour
    {
        [SerializeField] private KeyedAnimatorTrigger [] AnimatorTriggers;

        [Serializable]
        private class AnimatorTrigger
        {
            public Animator Animator;
            public string Trigger;
        }

        [Serializable]
        private class KeyedAnimatorTrigger
        {
            public string Key;
            public AnimatorTrigger[] AnimatorTriggers;
        }

        public void TriggerAnimatorsForKey (string key)
        {
            // Only the first entry with the key is used: a later duplicate is ignored, and an
            // unknown key does nothing.
            var kat = Array.Find (AnimatorTriggers, c => c.Key == key);
            if (kat != null)
            {
                Array.ForEach (kat.AnimatorTriggers, at => at.Animator.SetTrigger (at.Trigger));
            }
        }
    }
}
