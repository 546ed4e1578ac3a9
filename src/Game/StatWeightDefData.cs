/*
 * Holds the hp, dps and armor weights of one definition row; Parse does nothing because the three
 * weights are used as loaded.
 */
using DalleMex.CatsApplication;

using System;

namespace DalleMex.Game
{
    [Serializable]
    public class StatWeightDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public double hp;
        public double dps;
        public double armor;

        public string Id { get { return id; } }

        public int DefId { get { return def_id; } }

        public void Parse() { }
    }
}
