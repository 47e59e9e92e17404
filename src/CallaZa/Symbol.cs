using System;

namespace CallaZa
{
    /// <summary>
    /// One symbol of a slot. Pay is what a line of it pays, in line bets.
    /// </summary>
    [Serializable]
    public class Symbol
    {
        public uint Id;
        public string Name;
        public bool IsScatter;
        public int Pay;
    }
}
