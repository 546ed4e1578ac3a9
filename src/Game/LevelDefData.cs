using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Base hp, dps and armor of one hero level, shared by the four profession level tables.
    /// Keyed by the level number.
    /// </summary>
    [Serializable]
    public class LevelDefData : Definition, IDefItem
    {
        public int level;
        public double hp;
        public double dps;
        public double armor;

        /// <summary>
        /// Level definitions are keyed by the level number as text.
        /// </summary>
        public string Id => level.ToString();

        public int DefId => level;

        public void Parse()
        {
        }
    }
}
