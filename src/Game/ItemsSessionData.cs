using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Progress block for item stacks, one entry per item definition.
    /// </summary>
    [Serializable]
    public class ItemsSessionData : ISessionData
    {
        public List<ItemSessionData> Items;

        public ItemsSessionData()
        {
            Items = new List<ItemSessionData>();
        }
    }
}
