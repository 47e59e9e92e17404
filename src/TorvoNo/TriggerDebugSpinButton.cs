/*
 * Unity component that switches off its own game object as soon as Unity calls Start on it.
 */
using UnityEngine;
namespace TorvoNo
{
    // ReSharper disable once CheckNamespace
    public class TriggerDebugSpinButton : MonoBehaviour
    {
        private CallaZa.DebugCheats Cheats;

        void Start()
        {
            // Deactivating the object also stops per-frame callbacks on its components.
            gameObject.SetActive(false);
        }
        void TriggerBonusGame()
        {
        }

        void TriggerFreeSpins() {
        }

    }
}
