/*
 * Guild emblem definitions, with every emblem asset listed for preloading and emblems filtered by
 * type.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class GuildEmblemDefModel : DefModel<GuildEmblemsDefData, GuildEmblemDefData>
    {
        public GuildEmblemDefModel() {}

        public override List<string> GetAssetsToPreload()
        {
            List<string> assetIds = new List<string>();

            // Duplicate asset names are kept, one entry per emblem.
            foreach (GuildEmblemDefData item in _table.GuildEmblems)
            {
                assetIds.Add(item.asset);
            }

            return assetIds;
        }

        public List<GuildEmblemDefData> GetDefinitionsByType(string type)
        {
            List<GuildEmblemDefData> emblemsForReturn = new List<GuildEmblemDefData>();

            foreach (GuildEmblemDefData emlem in _table.GuildEmblems)
            {
                // This is an exact, case-sensitive string match. A type with no emblems yields an
                // empty list, not null.
                if (type == emlem.type)
                    emblemsForReturn.Add(emlem);
            }
            return emblemsForReturn;
        }
    }
}
