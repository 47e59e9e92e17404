using System;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// The bowling ball. The physics engine is not rebuilt: a launch moves the ball in a straight
    /// line, forward along z and aim to the side along x, over Range at Speed, and topples every
    /// standing pin that it passes within PinRadius.
    /// </summary>
    public class SlingshotProjectile : MonoBehaviour
    {
        public enum TrackerControl
        {
            DO_NOTHING,
            MATCH_TARGET_POSITION
        }

        /// <summary>
        /// Follows the ball in flight (the camera's target).
        /// </summary>
        [SerializeField] private Transform Tracker;
        [SerializeField] private float Speed = 10f;
        [SerializeField] private float Range = 20f;
        [SerializeField] private float PinRadius = 0.5f;

        public event Action OnLaunched;

        private Vector3 StartPosition;
        private Vector3 Velocity;
        private float Travelled;
        private bool Loaded;
        private bool Flying;

        private void Awake ()
        {
            StartPosition = transform.position;
        }

        /// <summary>
        /// The player's release; aim is the sideways part of the direction. Only a loaded ball
        /// launches.
        /// </summary>
        public void Launch (float aim)
        {
            if (!Loaded)
            {
                return;
            }
            Loaded = false;
            Vector3 direction = new Vector3 (aim, 0f, 1f);
            direction.Normalize ();
            Velocity = direction * Speed;
            Travelled = 0f;
            Flying = true;
            if (OnLaunched != null)
            {
                OnLaunched ();
            }
        }

        public void Reload (TrackerControl trackerControl)
        {
            Flying = false;
            transform.position = StartPosition;
            Loaded = true;
            if (trackerControl == TrackerControl.MATCH_TARGET_POSITION)
            {
                Tracker.position = transform.position;
            }
        }

        private void Update ()
        {
            if (!Flying)
            {
                return;
            }
            transform.position += Velocity * Time.deltaTime;
            Travelled += Speed * Time.deltaTime;
            Tracker.position = transform.position;
            foreach (Pin pin in FindObjectsOfType <Pin> ())
            {
                if (pin.gameObject.activeInHierarchy && !pin.IsToppled && Vector3.Distance (pin.transform.position, transform.position) <= PinRadius)
                {
                    pin.Topple ();
                }
            }
            if (Travelled >= Range)
            {
                Flying = false;
            }
        }
    }
}
