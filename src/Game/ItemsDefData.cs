using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the Items list.
    /// </summary>
    [Serializable]
    public struct ItemsDefData : DefData<ItemDefData>
    {
        public List<ItemDefData> Items;

        public List<ItemDefData> Data
        {
            get { return Items; }
            set { Items = value; }
        }
    }
}
