/*
 * Serializable table of hero advancing rows. Data exposes the Advancing list, whose order decides
 * GetDefinition's first match.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public struct HeroesAdvancingData : DefData<HeroAdvancingData>
    {
        public List<HeroAdvancingData> Advancing;

        public List<HeroAdvancingData> Data
        {
            get { return Advancing; }
            set { Advancing = value; }
        }
    }
}
