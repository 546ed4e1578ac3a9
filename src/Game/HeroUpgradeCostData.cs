using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Price of levelling a hero up to this level: up to two currencies, a cost of 0 leaving that
    /// currency out. Keyed by the level number.
    /// </summary>
    [Serializable]
    public class HeroUpgradeCostData : Definition, IDefItem
    {
        public int level;
        public string currency_1;
        public int currency_1_cost;
        public string currency_2;
        public int currency_2_cost;

        public string Id => level.ToString();

        public int DefId => level;

        public void Parse()
        {
        }
    }
}
