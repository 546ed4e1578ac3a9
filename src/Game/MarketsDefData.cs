using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the Markets list.
    /// </summary>
    [Serializable]
    public struct MarketsDefData : DefData<MarketDefData>
    {
        public List<MarketDefData> Markets;

        public List<MarketDefData> Data
        {
            get { return Markets; }
            set { Markets = value; }
        }
    }
}
