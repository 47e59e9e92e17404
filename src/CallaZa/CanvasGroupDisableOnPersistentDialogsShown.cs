/*
 * Makes the attached CanvasGroup non-interactable while a persistent dialog is shown, and
 * interactable again once it is hidden, through the base class callbacks.
 */
using UnityEngine;

namespace CallaZa
{
    [RequireComponent (typeof (CanvasGroup))]
    public class CanvasGroupDisableOnPersistentDialogsShown : PersistentDialogsShownBehavior
    {
        protected override void OnDialogShown ()
        {
            GetComponent <CanvasGroup> ().interactable = false;
        }

        protected override void OnDialogHidden ()
    	{
    		GetComponent <CanvasGroup> ().interactable = true;
    	}
    }
}
