/*
 * Update polls the dialogs each frame and compares the result with the last reading kept in Shown,
 * so each hook fires once per change. Shown starts false, so a dialog already open at start
 * triggers OnDialogShown on the first Update.
 */
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Tells a subclass when one of the persistent dialogs (settings, profile, store) opens and
    /// when the last one closes; it looks each frame.
    /// </summary>
    public abstract class PersistentDialogsShownBehavior : MonoBehaviour
    {
        private bool Shown;

        protected abstract void OnDialogShown ();

        protected abstract void OnDialogHidden ();

        private void Update ()
        {
            bool shown = PersistentDialogShown ();
            if (shown != Shown)
            {
                Shown = shown;
                if (shown)
                {
                    OnDialogShown ();
                }
                else
                {
                    OnDialogHidden ();
                }
            }
        }

        private static bool PersistentDialogShown ()
        {
            PersistentObjects persistent = PersistentObjects.Instance;
            if (persistent == null)
            {
                // When there is no PersistentObjects instance, no dialog counts as shown.
                return false;
            }
            // The store dialog counts only while its store is showing, not merely while it exists.
            return Showing (persistent.GetSettingsDialog ()) || Showing (persistent.GetProfileDialog ())
                || (persistent.GetIAPDialog () != null && persistent.GetIAPDialog ().IsStoreShowing ());
        }

        private static bool Showing (DialogInterface dialog)
        {
            return dialog != null && dialog.gameObject.activeInHierarchy;
        }
    }
}
