/*
 * Wraps the stat definitions; Data gets and sets the Stats field itself.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public struct StatsDefData : DefData<StatDefData>
    {
        public List<StatDefData> Stats;
        public List<StatDefData> Data { get { return Stats; } set { Stats = value; } }
    }
}
