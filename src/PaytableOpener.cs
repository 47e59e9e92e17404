/*
 * Opens whichever pays or how-to-play screen the current game has, trying the new HUD, blackjack,
 * the first slots version and the old HUD in that order and stopping at the first one found.
 */
using UnityEngine;
using Casino_BlackJack;

public class PaytableOpener : MonoBehaviour
{
    private void OpenPaytable()
    {
        // The new hud
        if (SlotUIWrapper.Instance != null)
        {
            // A HUD without a pays dialog falls through to the later checks.
            DialogInterface dialog = SlotUIWrapper.Instance.GetPaysDialog();
            if (dialog != null)
            {
                dialog.Show();
                return;
            }
        }

        //Black Jack
        BJLobbyController bjController = FindObjectOfType<BJLobbyController>();
        if(bjController != null)
        {
            bjController.ShowHowToPlay();
            return;
        }

        // Slots V1
        CallaZa.PaytableDialog v1PaytableDialog = FindObjectOfType<CallaZa.PaytableDialog>();
        if(v1PaytableDialog != null)
        {
            v1PaytableDialog.Show();
            return;
        }
        

        // Old mock
        UIControllerWithNewHud uiController = FindObjectOfType<UIControllerWithNewHud>();
        if( uiController != null )
        {
            uiController.HUD_HowToPlayButton();
            return;
        }
        
    }
}
