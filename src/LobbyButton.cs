/*
 * Sends the player back to the lobby scene from a game, asking for confirmation first while spins
 * or money are still in play. Confirm checks CanExitScene and either shows the serialized confirm
 * dialog or calls OpenLobby. OpenLobby stops autospin, loads the lobby unless it is already loaded
 * or another load is running, and hides the dialog.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour
{
	[SerializeField] private DialogInterface confirmDialog;

	public void OpenLobby()
	{
		// Autospin is switched off even when no scene load follows.
		AutospinMenu.AutoSpinning = false;
		if(Application.loadedLevelName != Lobby.SCENE_NAME && !Application.isLoadingLevel)
		{
			PersistentObjects.LoadLevel(Lobby.SCENE_NAME, false);
		}

		if (confirmDialog != null)
		{
			confirmDialog.Hide();
		}
	}

	public void Confirm()
	{
		if(!CanExitScene())
		{
			confirmDialog.Show();
		}
		else
		{
			OpenLobby();
		}
	}

	public static bool CanExitScene()
	{
        // Each check scans every loaded object of one game type, and only objects active in the
        // hierarchy count, so inactive controllers never block leaving.
        CallaZa.AutoSpinButton[] autospinButtons = UnityEngine.Object.FindObjectsOfType<CallaZa.AutoSpinButton>();
		if(autospinButtons != null)
		{
			for(int i = 0; i < autospinButtons.Length; i++)
			{
				if(autospinButtons[i] != null && autospinButtons[i].gameObject.activeInHierarchy
					&& autospinButtons[i].IsSpinning)
				{
					// found one which is spinning
					return false;
				}
			}
		}

		Casino_BlackJack.GameplayController[] blackjackPlayers = UnityEngine.Object.FindObjectsOfType<Casino_BlackJack.GameplayController>();
		if(blackjackPlayers != null)
		{
			for(int i = 0; i < blackjackPlayers.Length; i++)
			{
				if(blackjackPlayers[i] != null && blackjackPlayers[i].gameObject.activeInHierarchy &&
					blackjackPlayers[i].IsMoneyInPlay)
				{
					// found one
					return false;
				}
			}
		}

        VideoPokerController[] vpPlayers = UnityEngine.Object.FindObjectsOfType<VideoPokerController>();
        if (vpPlayers != null)
        {
            for (int i = 0; i < vpPlayers.Length; i++)
            {
                // Any video poker state other than WAITINGFORDEAL counts as a hand in play.
                if (vpPlayers[i] != null && vpPlayers[i].gameObject.activeInHierarchy &&
                    vpPlayers[i].CurrentGameState != VideoPokerController.GameState.WAITINGFORDEAL)
                {
                    // found one
                    return false;
                }
            }
        }
		
		return true;
	}

}
