using UnityEngine;
using UnityEngine.UI;

namespace CallaZa
{
    /// <summary>
    /// A click turns autospin on or off. While on, the slot spins again each time it is idle and
    /// takes input, so a level-up or a persistent dialog pauses it; it turns off when a spin cannot
    /// start for lack of chips.
    /// </summary>
    [RequireComponent (typeof (Button))]
    public class AutoSpinButton : MonoBehaviour
    {
        [SerializeField] private SlotBehavior Slot;

        public bool IsSpinning { get; private set; }

        private void Awake ()
        {
            GetComponent <Button> ().onClick.AddListener (Toggle);
        }

        public void Toggle ()
        {
            IsSpinning = !IsSpinning;
        }

        private void Update ()
        {
            CanvasGroup input = Slot.GetComponent <CanvasGroup> ();
            if (IsSpinning && Slot.gameObject.activeInHierarchy && !Slot.Spinning && (input == null || input.interactable))
            {
                if (!Slot.Spin ())
                {
                    IsSpinning = false;
                }
            }
        }
    }
}
