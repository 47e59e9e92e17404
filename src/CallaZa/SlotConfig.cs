using System;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// The reels of a slot: each reel's strip of symbol ids and how many of its symbols show.
    /// </summary>
    public class SlotConfig : MonoBehaviour
    {
        [SerializeField] private Configuration config;

        public Configuration Config
        {
            get { return config; }
        }

        [Serializable]
        public class Configuration
        {
            public int [] VisibleReelSymbols;
            public ReelStrip [] ReelStrips;
        }

        [Serializable]
        public class ReelStrip
        {
            public uint [] SymbolIds;
        }
    }
}
