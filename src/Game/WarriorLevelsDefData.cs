using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Level table of the Warrior profession. Data is an alias for the WarriorLevels list.
    /// </summary>
    [Serializable]
    public struct WarriorLevelsDefData : DefData<LevelDefData>
    {
        public List<LevelDefData> WarriorLevels;

        public List<LevelDefData> Data
        {
            get { return WarriorLevels; }
            set { WarriorLevels = value; }
        }
    }
}
