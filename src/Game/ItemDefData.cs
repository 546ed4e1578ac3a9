/*
 * Describes one item definition row and turns its flat text fields into typed data: Parse with the
 * definitions model maps the type string to an ItemType and builds Stats from the filled stat
 * slots. The parameterless Parse does nothing, so ItemType and Stats stay unset until the
 * definitions overload runs, and ItemData falls back to an empty stat list while Stats is null.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    /// <summary>
    /// One piece of equipment of a given type and level, with up to two stats, a craft price and a
    /// selling price.
    /// </summary>
    [Serializable]
    public class ItemDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string name = string.Empty;
        public string type = string.Empty;
        public int level;
        public string icon = string.Empty;
        public string stat_1 = string.Empty;
        public double stat_1_value;
        public bool stat_1_value_is_percentage;
        public string stat_2 = string.Empty;
        public double stat_2_value;
        public bool stat_2_value_is_percentage;
        public string craft_price_id = string.Empty;
        public long craft_price_amount;
        public string selling_currency = string.Empty;
        public long selling_price;

        public ItemType ItemType { get; private set; }
        public List<StatData> Stats { get; private set; }

        public string Id => id;
        public int DefId => def_id;

        public void Parse()
        {
        }

        /// <summary>
        /// Resolves the type and the stats. The Stats table must already be loaded.
        /// </summary>
        public void Parse(DefinitionsModel definitionsModel)
        {
            ItemType = FightUtils.ToEnum<ItemType>(type);

            // A new list is made on each call, so parsing again replaces the stats instead of
            // adding duplicates.
            Stats = new List<StatData>();
            // An empty or null slot name adds no stat, so a row with only stat_2 set yields a
            // one-entry list.
            if (!string.IsNullOrEmpty(stat_1))
            {
                Stats.Add(new StatData
                {
                    Definition = definitionsModel.StatsDefModel.GetDefinition(stat_1),
                    Value = stat_1_value,
                    IsPercentage = stat_1_value_is_percentage
                });
            }
            if (!string.IsNullOrEmpty(stat_2))
            {
                Stats.Add(new StatData
                {
                    Definition = definitionsModel.StatsDefModel.GetDefinition(stat_2),
                    Value = stat_2_value,
                    IsPercentage = stat_2_value_is_percentage
                });
            }
        }
    }
}
