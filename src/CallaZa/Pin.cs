using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// A bowling pin; it remembers where it stands so Reset can put it back up.
    /// </summary>
    public class Pin : MonoBehaviour
    {
        public bool IsToppled { get; private set; }

        public Vector3 RestPosition { get; private set; }

        private void Awake ()
        {
            RestPosition = transform.localPosition;
        }

        public void Topple ()
        {
            IsToppled = true;
        }

        /// <summary>
        /// Stands the pin back up where it started and shows it again.
        /// </summary>
        public void Reset ()
        {
            IsToppled = false;
            transform.localPosition = RestPosition;
            gameObject.SetActive (true);
        }
    }
}
