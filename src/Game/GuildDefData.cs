/*
 * Serializable table of guild rows. Data reads and writes the same Guild list for the generic
 * DefData interface.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public struct GuildDefData : DefData<GuildRowDefData>
    {
        public List<GuildRowDefData> Guild;

        public List<GuildRowDefData> Data
        {
            get { return Guild; }
            set { Guild = value; }
        }
    }
}
