/*
 * Shows a level-up dialog for an unlocked game. When handed an UnlockGames message, it waits for
 * game data to load and fills the icon, description and name fields from that game's entry.
 * Pressing download spawns a loading screen on the UI sorting layer and passes it that data. It
 * then calls the message callback with null and destroys the dialog after destroyDelayTime.
 */
using System.Collections;

using MessageSystem;

using TMPro;

using UnityEngine;

using System.Collections.Generic;

public class LevelUpNewGame : AnimateOutLevelUpDialog
{
    [SerializeField] private tk2dSprite GameButtonSprite;
    [SerializeField] private List<TextMeshPro> Descriptions;
    [SerializeField] private TextMeshPro GameName;
    [SerializeField] private GameObject LoadingScreen;

    private GameDataObject data;
    private GameObject m_goLoadingScreen;

    public override void AddMessage(BaseMessage msg)
    {
        base.AddMessage(msg);

        // Only an UnlockGames message starts the fetch; other message types leave the fields
        // untouched.
        if ((message as UnlockGames) != null)
        {
            StartCoroutine(GetGameData());
        }
    }

    public IEnumerator GetGameData()
    {
        // Yields one frame at a time until GameData reports it has loaded, so the lookup below
        // never runs early.
        while (!GameData.GameDataLoaded())
        {
            yield return null;
        }

        data = GameData.GetGameData((message as UnlockGames).UnlockedGame);

        if (data != null)
        {
            if (GameButtonSprite != null)
            {
                GameButtonSprite.SetSprite(data.icon);
            }

            if (Descriptions != null)
            {
                // Each text field gets the description with the same index; with three fields and
                // two descriptions, the third field is set to empty.
                for (int i = 0; i < Descriptions.Count; ++i)
                {
                    if (data.Descriptions.Count > i)
                    {
                        Descriptions[i].SetText(data.Descriptions[i]);
                    }
                    else
                    {
                        Descriptions[i].SetText(string.Empty);
                    }
                }
            }

            if (GameName != null)
            {
                GameName.SetText(data.displayName);
            }
        }
    }

    public void OnDownloadPressed()
    {
        m_goLoadingScreen = Instantiate(LoadingScreen);
        var mainRenderer = m_goLoadingScreen.GetComponent<MeshRenderer>();
        mainRenderer.sortingLayerName = "UI";
        var childRenderers = m_goLoadingScreen.GetComponentsInChildren<MeshRenderer>();
        foreach (var childRenderer in childRenderers)
        {
            childRenderer.sortingLayerName = "UI";
        }
        m_goLoadingScreen.transform.SetPosZ(-500);
        if (m_goLoadingScreen != null)
        {
            var load = m_goLoadingScreen.GetComponentInChildren<GameLoadingScreen>();

            // data holds whatever GetGameData stored, and stays null if that lookup has not
            // completed or found no entry.
            load.BeginLoadingGame(data);
        }

        if (message != null && message.Callback != null)
        {
            // The caller is told before the dialog is destroyed.
            message.Callback(null);
        }

        Destroy(gameObject, destroyDelayTime);
    }
}
