using System;
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    /// <summary>
    /// One buff definition as the fight sees it, keyed by Id in Fight.Buffs. Code names the buff
    /// class; Type, Stat and StackType hold BuffType, StatName and BuffStackingType names.
    /// </summary>
    [Serializable]
    public class BuffData
    {
        public string Id;
        public string Code;
        public string Type;
        public string Stat;
        public string StackType;
        public int StackLimit;
        public bool IsPositive;
        public bool IsCC;
        public bool IsDispellable;
        /// <summary>
        /// Null when the definition has no tags.
        /// </summary>
        public HashSet<string> Tags;
    }
}
