using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Level table of the Mage profession. Data is an alias for the MageLevels list.
    /// </summary>
    [Serializable]
    public struct MageLevelsDefData : DefData<LevelDefData>
    {
        public List<LevelDefData> MageLevels;

        public List<LevelDefData> Data
        {
            get { return MageLevels; }
            set { MageLevels = value; }
        }
    }
}
