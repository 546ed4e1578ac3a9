using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Level table of the Ranger profession. Data is an alias for the RangerLevels list.
    /// </summary>
    [Serializable]
    public struct RangerLevelsDefData : DefData<LevelDefData>
    {
        public List<LevelDefData> RangerLevels;

        public List<LevelDefData> Data
        {
            get { return RangerLevels; }
            set { RangerLevels = value; }
        }
    }
}
