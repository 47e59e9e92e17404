/*
 * Picks the active BetVariant by index and writes the matching deck name onto GameTable whenever
 * CurrentVariant is set. The index also serves as a BJ_VARIANT, so AllBetVariants must follow the
 * order six decks, one deck, high roller.
 */
using UnityEngine;

namespace Casino_BlackJack
{
    public class BetVariantsController : MonoBehaviour
    {
        public BetVariant[] AllBetVariants;
        private int currentVariant;
        private BetVariant currentBetVariant;

        protected GameTableBJ GameTable;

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

        void Awake()
        {
        }

        void UpdateGameVariant()
        {
            Debug.Log("UpdateGameVariant " + currentVariant);
            this.currentBetVariant = AllBetVariants[currentVariant];
            // Casts the index to BJ_VARIANT; an index outside 0 to 2 sets no label.
            switch ((BJ_VARIANT)currentVariant)
            {
                case BJ_VARIANT.DECK_6DECKS:
                    GameTable.DeckName.text = "6 DECKS";
                    break;
                case BJ_VARIANT.DECK_1DECK:
                    GameTable.DeckName.text = "1 DECK";
                    break;
                case BJ_VARIANT.DECK_HIGHROLLER:
                    GameTable.DeckName.text = "High Roller";
                    break;
                default:
                    break;
            }
        }
    }
}
