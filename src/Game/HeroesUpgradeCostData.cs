using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the HeroUpgradeCost list.
    /// </summary>
    [Serializable]
    public struct HeroesUpgradeCostData : DefData<HeroUpgradeCostData>
    {
        public List<HeroUpgradeCostData> HeroUpgradeCost;

        public List<HeroUpgradeCostData> Data
        {
            get { return HeroUpgradeCost; }
            set { HeroUpgradeCost = value; }
        }
    }
}
