/*
 * A serializable pairing of a match count with a spin count.
 */
using System;

namespace CallaZa
{
    [Serializable]
    public class SpinsPerMatch
    {
        public int MatchCount;
        public int Spins;
    }
}
