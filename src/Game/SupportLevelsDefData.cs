using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Level table of the Support profession. Data is an alias for the SupportLevels list.
    /// </summary>
    [Serializable]
    public struct SupportLevelsDefData : DefData<LevelDefData>
    {
        public List<LevelDefData> SupportLevels;

        public List<LevelDefData> Data
        {
            get { return SupportLevels; }
            set { SupportLevels = value; }
        }
    }
}
