/*
 * Guild quest definition rows and the serializable table that lists them. Each row holds
 * requirements, duration, reward and guild experience.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GuildQuestDefData : Definition, IDefItem
    {
        public int def_id;
        public string id;
        public string name;
        public string difficulty;
        public int time_to_complete;
        public string reward_type;
        public string reward_id;
        public int reward_amount;
        public int guild_xp;
        public int stars;
        public string profession;
        public string element;
        public int power;
        public int slots;
        
        /// <summary>
        /// Unlike the level-keyed guild tables, quests use the string id as Id and def_id as DefId.
        /// Parse derives nothing.
        /// </summary>
        public string Id => id;
        public int DefId => def_id;
        public void Parse(){}
    }

    [Serializable]
    public struct GuildQuestsDefData : DefData<GuildQuestDefData>
    {
        public List<GuildQuestDefData> GuildQuests;

        public List<GuildQuestDefData> Data
        {
            get { return GuildQuests; }
            set { GuildQuests = value; }
        }
    }
}
