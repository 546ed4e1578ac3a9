/*
 * Tracks guild quests: their hero squads, start time, lock state and donation level. Load replaces
 * the list from backend records. The other methods change one quest found by id and then trigger
 * an event naming the change. IsHeroLocked reads across all squads, so starting or cancelling a
 * quest changes which heroes it reports.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    /// Stored data structure
    public class GuildQuestData
    {
        public int QuestId;
        public DateTime? StartedAt;
        public bool Locked;
        /// <summary>
        /// Load takes this as the same list object found on the backend record. StartQuest replaces
        /// it, while CancelQuest empties it in place.
        /// </summary>
        public List<QuestSquadSlot> Squad;
        public int DonationLevel;
    }

    public class GuildQuestsData
    {
        public List<GuildQuestData> Quests;

        public GuildQuestsData()
        {
            Quests = new List<GuildQuestData>();
        }
    }

    /// Model
    public partial class GuildQuestsModel : PixelModel<MultiplayerContext>
    {
        private readonly GuildQuestsData _data;

        public GuildQuestsModel()
        {
            _data = new GuildQuestsData();
        }

        public void Load(List<GuildQuestBackendData> list)
        {
            _data.Quests.Clear();
            foreach (var data in list)
            {
                _data.Quests.Add(
                    new GuildQuestData
                    {
                        QuestId = data.QuestId,
                        Squad = data.Squad,
                        StartedAt = data.StartedAt,
                        DonationLevel = data.DonationLevel,
                        Locked = data.Locked
                    });
            }
        }

        public List<GuildQuestData> GetQuests()
        {
            return _data.Quests;
        }

        /// <summary>
        /// Returns the first quest with this id, or null when none matches.
        /// </summary>
        public GuildQuestData GetQuest(int questId)
        {
            foreach (var questData in _data.Quests)
            {
                if (questData.QuestId == questId)
                {
                    return questData;
                }
            }

            return null;
        }

        public void RemoveQuest(int questId)
        {
            int i = 0;
            int index = -1;
            foreach (var data in _data.Quests)
            {
                if (data.QuestId == questId)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if (index != -1)
            {
                _data.Quests.RemoveAt(index);
                Context.EventAggregator.Trigger(typeof(QuestRemovedEvent));
            }
        }

        /// <summary>
        /// Resets the quest to not started: StartedAt becomes null and the squad list is cleared,
        /// which frees its heroes for IsHeroLocked.
        /// </summary>
        public void CancelQuest(int questId)
        {
            var quest = GetQuest(questId);
            quest.StartedAt = null;
            quest.Squad.Clear();
            Context.EventAggregator.Trigger(typeof(QuestCanceledEvent));
        }

        /// <summary>
        /// Flips Locked, so two calls restore the previous state.
        /// </summary>
        public void ChangeLockQuest(int questId)
        {
            var quest = GetQuest(questId);
            quest.Locked = !quest.Locked;
            Context.EventAggregator.Trigger(typeof(QuestLockChangedEvent));
        }

        /// <summary>
        /// Stamps the start with Context.BackendTime.GetTime() and keeps the caller's squad list
        /// itself, not a copy, so later edits to that list change the quest.
        /// </summary>
        public void StartQuest(int questId, List<QuestSquadSlot> squad)
        {
            var quest = GetQuest(questId);
            quest.StartedAt = Context.BackendTime.GetTime();
            quest.Squad = squad;
            Context.EventAggregator.Trigger(typeof(QuestStartedEvent));
        }

        /// <summary>
        /// Returns true when the hero instance sits in any quest's squad, whatever that quest's
        /// StartedAt or Locked state. A hero in no squad, or an empty quest list, gives false.
        /// </summary>
        public bool IsHeroLocked(int heroInstId)
        {
            foreach (var questData in _data.Quests)
            {
                foreach (var squadSlot in questData.Squad)
                {
                    if (squadSlot.HeroInstId == heroInstId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
