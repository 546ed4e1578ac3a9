/*
 * Serializable table of guild emblem rows. Data reads and writes the same GuildEmblems list for
 * the generic DefData interface.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public struct GuildEmblemsDefData : DefData<GuildEmblemDefData>
    {
        public List<GuildEmblemDefData> GuildEmblems;

        public List<GuildEmblemDefData> Data
        {
            get { return GuildEmblems; }
            set { GuildEmblems = value; }
        }
    }
}
