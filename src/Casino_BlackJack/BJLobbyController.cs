/*
 * Starts the blackjack table chosen by the persisted game variant and switches between the lobby
 * and table views. Start plays the lobby music and maps the stored variant index to one of three
 * StartVariant methods. Each of these logs an analytics event before calling StartBlackJack.
 * StartBlackJack spawns a BlackJackGame from the prefab, replacing the current one only when the
 * requested variant differs. A static hand counter filled by handPlayed is reported and zeroed
 * whenever the application pauses.
 */
using Holoville.HOTween.Core;
using System.Collections.Generic;
using UnityEngine;
using WildTangent;

namespace Casino_BlackJack
{
    public class BJLobbyController : MonoBehaviour
    {
        [SerializeField]
        private BlackJackGame BJprefab;
        [SerializeField]
        private GameObject lobbyButton;
        [SerializeField]
        private GameObject lobbyObject;
        [SerializeField]
        private DialogInterface HowToPlay;
        [SerializeField]
        private AudioClip Music;
        private BlackJackGame currentGame;
        private static int handTotal = 0;

        private void Start()
        {
            AdManager.Instance.ShowBannerAds();
            AdManager.Instance.BannerAdsEnabled = false;

            BackendFactory.GetBackendInstance().PlayMusic(this.Music);
            int startVariant = (int)PersistentObjects.Instance.GetCurrentGameVariant();

            // Index 0 opens six decks, 1 a single deck and 2 the high roller table, matching
            // BJ_VARIANT order; any other value starts no table.
            switch (startVariant)
            {
                case 0:
                    this.StartVariant2();
                    break;
                case 1:
                    this.StartVariant1();
                    break;
                case 2:
                    this.StartVariant3();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Grants 2000 chips once when the backend balance is zero. The PlayerPrefs flag is set
        /// either way, so the check does not repeat while the flag is stored.
        /// </summary>
        private void InitPlayerData()
        {
            int is_initialized = PlayerPrefs.GetInt("blackjack.initialized", 0);
            if (is_initialized == 0)
            {
                int balance = BackendFactory.GetBackendInstance().GetCurrentBalance();
                if (balance == 0)
                {
                    int amount = 2000;
                    BackendFactory.GetBackendInstance().AddBalance(amount, null);
                }

                PlayerPrefs.SetInt("blackjack.initialized", 1);
                PlayerPrefs.Save();
            }
        }

        private void StartVariant1()
        {
            BackendFactory.GetBackendInstance().LogEvent("MainMenu", "OpenSingleDeck", null);
            this.StartBlackJack(BJ_VARIANT.DECK_1DECK);
        }

        private void StartVariant2()
        {
            BackendFactory.GetBackendInstance().LogEvent("MainMenu", "OpenSixDeck", null);
            this.StartBlackJack(BJ_VARIANT.DECK_6DECKS);
        }

        private void StartVariant3()
        {
            BackendFactory.GetBackendInstance().LogEvent("MainMenu", "OpenHighRoller", null);
            this.StartBlackJack(BJ_VARIANT.DECK_HIGHROLLER);
        }

        private void OpenLobby()
        {
            BackendFactory.GetBackendInstance().LogEvent("MainMenu", "OpenReturnToLobby", null);
            this.lobbyButton.SetActive(false);
            this.lobbyObject.SetActive(true);
        }

        public void ShowHowToPlay()
        {
            BackendFactory.GetBackendInstance().LogEvent("Settings", "OpenHowToPlay", null);
            this.HowToPlay.Show();
        }

        public void HideHowToPlay()
        {
            this.HowToPlay.Hide();
        }

        private void StartBlackJack(BJ_VARIANT variant)
        {
            // Keeps the running table when the same variant is requested again, so going to the
            // lobby and back keeps its state.
            if ((this.currentGame == null) || (BlackJackGame.CurrVariant != variant))
            {
                if (this.currentGame != null)
                {
                    // The bet is reset through GameplayController before the old table is
                    // destroyed at once rather than at the end of the frame.
                    GameplayController.Instance.ResetBet(true);
                    DestroyImmediate(this.currentGame.gameObject);
                }

                this.currentGame = null;
                // Set before Instantiate so the new game's GetVariantInfo reads the new variant.
                BlackJackGame.CurrVariant = variant;
                this.currentGame = Instantiate<BlackJackGame>(this.BJprefab);
            }

            // Runs in both branches, so the lobby panel is hidden even when the table is reused.
            this.lobbyButton.SetActive(true);
            this.lobbyObject.SetActive(false);
        }

        public static void handPlayed()
        {
            // Counts hands across all tables in the session; being static, the count survives
            // table swaps.
            handTotal++;
        }

        private void OnApplicationPause(bool pause)
        {
            // Only pausing sends the count; resuming does nothing.
            if (pause)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("number", handTotal.ToString());
                BackendFactory.GetBackendInstance().LogEvent("Session", "Hands", parameters);
                handTotal = 0;
            }
        }
    }
}
