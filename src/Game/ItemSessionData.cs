using System;

namespace DalleMex.Game
{
    /// <summary>
    /// One stack of items: how many of one item definition the player owns.
    /// </summary>
    [Serializable]
    public class ItemSessionData
    {
        public int DefId;
        public long Amount;
    }
}
