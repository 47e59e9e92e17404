/*
 * Holds per-variant table settings and the scene's blackjack game object. BlackJackGame finds
 * itself through a lazily cached singleton and returns the settings for the static CurrVariant. On
 * Awake it seeds the player data with a starting balance, and it drives the how-to-play animator.
 */
using System;
using UnityEngine;
using Casino_TableGames;

namespace Casino_BlackJack
{
    [Serializable]
    public class BlackjackVariantsData
    {
        public string                 name;
        public string                 detail;
        public int                    minBet;
        public int                    maxBet;
        public ChipValues[]           betAmtData;
        public BJ_VARIANT             variant;
        public int                    numDecks;
        public Color                  BackgroundColor;
        public Color                  BackgroundSpotlight;
        public string                 configWheelName;
        public TextAsset              wheelConfig;
    }

    public class BlackJackGame : MonoBehaviour
    {
        private static BlackJackGame  _instance;
        public BlackjackVariantsData[] GameVariants;
        /// <summary>
        /// Static, so a lobby can set it before spawning a table; it stays NONE until a variant is
        /// chosen.
        /// </summary>
        public static BJ_VARIANT      CurrVariant = BJ_VARIANT.NONE;
        private Transform             myTransform;
        public BlackJackPlayerData    playerData;

        [SerializeField]
        Animator                      HowToPlay;

        // Singleton
        public static BlackJackGame Instance
        {
            get
            {
                // Unity's null check also treats a destroyed instance as null, so after a table is
                // replaced the getter finds the new one.
                if (BlackJackGame._instance != null)
                {
                    return BlackJackGame._instance;
                }

                BlackJackGame._instance = FindObjectOfType<BlackJackGame>();
                return BlackJackGame._instance;
            }
        }

        public BlackjackVariantsData GetVariantInfo()
        {
            // GameVariants must follow BJ_VARIANT order, e.g. DECK_1DECK reads element 1.
            return GameVariants[(int)CurrVariant];
        }

        void Awake()
        {
            myTransform = transform;

            SetupPlayerData();
        }

        void Start()
        {
            
        }

        private void SetupPlayerData()
        {
            // Each new table starts its player data at 1000 chips and a zero bet.
            playerData.ChipBalance = 1000;
            playerData.CurrentBet = 0;
        }

        public void ShowHowToPlay()
        {
            HowToPlay.SetTrigger("PlayIntro");
        }

        public void HideHowToPlay()
        {
            HowToPlay.SetTrigger("PlayOutro");
        }
    }
}
