using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Sits on an object that stays on, so it can be found, and shows or hides the paytable under
    /// it. Hide is for the paytable's close button.
    /// </summary>
    public class PaytableDialog : MonoBehaviour
    {
        [SerializeField] private GameObject Paytable;

        public void Show ()
        {
            Paytable.SetActive (true);
        }

        public void Hide ()
        {
            Paytable.SetActive (false);
        }
    }
}
