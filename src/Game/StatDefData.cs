/*
 * Holds one stat definition row as loaded; Parse does nothing because every field is used as read.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class StatDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string name;
        public bool percentage_by_default;

        public string Id { get { return id; } }

        public int DefId { get { return def_id; } }

        public void Parse() { }
    }
}
