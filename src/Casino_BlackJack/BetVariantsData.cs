/*
 * Switches the table between bet variants by showing one background prefab and writing its colours
 * and labels. Awake hides every variant's background, then sets CurrentVariant from the static
 * DECKVARIANT. The setter's UpdateGameVariant activates the chosen background, caches its
 * GameTableBJ, and fills in the colours, minimum bet and deck name. Unlike the namespace-level
 * BetVariant, the nested one here also holds references to its background and bet-button prefabs.
 */
using UnityEngine;

namespace Casino_BlackJack
{
    /// <summary>
    /// This order fixes the indexes used in AllBetVariants: 0 is six decks, 1 is one deck and 2 is
    /// high roller.
    /// </summary>
    public enum DECKVARIANT:int
    {
        DECK_6DECKS,
        DECK_1DECK,
        DECK_HIGHROLLER,
    }
    public class BetVariantsData : MonoBehaviour
    {
        [System.Serializable]
        public class BetVariant
        {
            public string name;                                         //Name of this bet variation
            public int minBet;                                          // the minimum bet this variation can have
            public Transform BackgroundRef;                             // Reference to the GameTableID prefab for this variation
            public Transform BetButtonsRef;                             // Reference to the PlayerBetChoices prefab for this variation
            public int maxbet = int.MaxValue;                           // the maximum bet this variation can have
            public Color BackgroundColor = new Color(0f, 0.5019608f, 0f);
            public Color BackgroundSpotlight = new Color(0f, 0.5019608f, 0f);
        }
        public BetVariant[] AllBetVariants;
        private int currentVariant;
        private BetVariant currentBetVariant;

        protected GameTableBJ GameTable;

        /// <summary>
        /// A value set before this component's Awake decides which variant it shows; it starts at
        /// six decks. The enum type, which shares this name, is reached as
        /// Casino_BlackJack.DECKVARIANT.
        /// </summary>
        public static int DECKVARIANT = (int)Casino_BlackJack.DECKVARIANT.DECK_6DECKS;

        public int CurrentVariant
        {
            get
            {
                return this.currentVariant;
            }
            set
            {
                this.currentVariant = value;
                this.UpdateGameVariant();
            }
        }
        public BetVariant CurrentBetVariant
        {
            get
            {
                return this.currentBetVariant;
            }
            set
            {
                this.currentBetVariant = value;
            }
        }

        // Use this for initialization
        void Awake()
        {
            // Every background is hidden first, so only the chosen variant is left active.
            foreach (BetVariant bVar in AllBetVariants)
            {
                bVar.BackgroundRef.gameObject.SetActive(false);
            }
            
            UnityEngine.Debug.Log(DECKVARIANT);
            CurrentVariant = (int) DECKVARIANT;
        }

        void UpdateGameVariant()
        {
            Debug.Log("UpdateGameVariant " + currentVariant);
            this.currentBetVariant = AllBetVariants[currentVariant];
            this.currentBetVariant.BackgroundRef.gameObject.SetActive(true);
            // The GameTableBJ on the active background becomes GameTable, which the label lines
            // below use.
            this.GameTable = this.currentBetVariant.BackgroundRef.GetComponent<GameTableBJ>();
            this.GameTable.BackgroundPattern.color = this.currentBetVariant.BackgroundColor;
            this.GameTable.BackgroundSpotlight.color = this.currentBetVariant.BackgroundSpotlight;
            // A minBet of 25, for example, shows as "MIN BET: 25".
            this.GameTable.MinBetAmount.text = "MIN BET: " + this.currentBetVariant.minBet;
            // An index outside 0 to 2 leaves the deck label unchanged.
            switch((Casino_BlackJack.DECKVARIANT)currentVariant)
            {
                case Casino_BlackJack.DECKVARIANT.DECK_6DECKS:
                    GameTable.DeckName.text = "6 DECKS";
                    break;
                case Casino_BlackJack.DECKVARIANT.DECK_1DECK:
                    GameTable.DeckName.text = "1 DECK";
                    break;
                case Casino_BlackJack.DECKVARIANT.DECK_HIGHROLLER:
                    GameTable.DeckName.text = "High Roller";
                    break;
                default:
                    break;
            }
        }
    }
}
