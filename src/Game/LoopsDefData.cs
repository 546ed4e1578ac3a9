using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the Loops list.
    /// </summary>
    [Serializable]
    public struct LoopsDefData : DefData<LoopDefData>
    {
        public List<LoopDefData> Loops;

        public List<LoopDefData> Data
        {
            get { return Loops; }
            set { Loops = value; }
        }
    }
}
