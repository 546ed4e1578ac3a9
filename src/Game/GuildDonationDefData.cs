/*
 * Guild donation definition rows, each giving the gold, quest, market and ticket values for one
 * level, plus their serializable table.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class GuildDonationDefData : Definition, IDefItem
    {
        public int def_id;
        public int level;
        public long gold;
        public int quests_amount;
        public float quest_rewards_coef;
        public int market_amount;
        public int dungeon_tickets;
        public int raid_tickets;
        public int war_tickets;

        /// <summary>
        /// Rows are keyed by level, not def_id: level 3 gives Id "3" and DefId 3.
        /// </summary>
        public string Id => level.ToString();
        public int DefId => level;
        public void Parse(){}
    }

    [Serializable]
    public struct GuildDonationsDefData : DefData<GuildDonationDefData>
    {
        public List<GuildDonationDefData> GuildDonation;

        public List<GuildDonationDefData> Data
        {
            get { return GuildDonation; }
            set { GuildDonation = value; }
        }
    }
}
