/*
 * Serializable shapes for the guild quests response, read by GuildQuestsGetRequest with
 * Newtonsoft. Each quest has an id, a nullable start time, a donation level, a lock flag and squad
 * slots naming hero and player ids. The wrapper adds a ResetAt time.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.CatsApplication
{
    [Serializable]
    public class QuestSquadSlot
    {
        public int Id;
        public int HeroInstId;
        public int HeroDefId;
        public int HeroLevel;
        public int PlayerId;
    }

    [Serializable]
    public class GuildQuestBackendData
    {
        public int QuestId;
        public DateTime? StartedAt;
        public int DonationLevel;
        public bool Locked;
        public List<QuestSquadSlot> Squad;
    }

    [Serializable]
    public class GuildQuestsBackendData
    {
        public List<GuildQuestBackendData> data;
        public DateTime ResetAt;
        public bool success;
    }
}
