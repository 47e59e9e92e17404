using Casino_TableGames;
using UnityEngine;

namespace Casino_BlackJack
{
    /// <summary>
    /// These values index GameVariants and the bet variant arrays, so the order must match those
    /// arrays; NONE means no table chosen yet.
    /// </summary>
    public enum BJ_VARIANT
    {
        DECK_6DECKS=0,
        DECK_1DECK,
        DECK_HIGHROLLER,
        NONE
    }

    [System.Serializable]
    public class BetVariant
    {
        public string name;                                         //Name of this bet variation
        public int minBet;                                          // the minimum bet this variation can have
        /// <summary>
        /// The default leaves no upper bet limit unless the asset sets one.
        /// </summary>
        public int maxbet = int.MaxValue;                           // the maximum bet this variation can have
        public Color BackgroundColor = new Color(0f, 0.5019608f, 0f);
    }
}
