/*
 * Holds the dungeon's persisted state and the operations on it. DungeonSessionData is the
 * serializable record: squad slots keyed by DefId, a reward list, and one highest-stage counter
 * per element, each starting at 1. DungeonSessionModel owns one record, swaps it on Load or Reset,
 * and maps an ElementType to its counter, throwing for None or any element it does not list.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class DungeonSessionData : ISessionData
    {
        /// <summary>
        /// Matches DungeonEnvelope.Id, so the envelope and the record use the same name.
        /// </summary>
        public string Key
        {
            get { return "dungeon"; }
        }

        /// <summary>
        /// One entry per squad position, matched by DefId; emptied positions stay in the list with
        /// HeroInstId 0.
        /// </summary>
        public List<SquadSlotData> SquadSlots;
        public List<Reward> Rewards;

        /// <summary>
        /// Highest stage reached per element; 1 is the starting value for a fresh record and after
        /// Reset.
        /// </summary>
        public int MaxStageFire = 1;
        public int MaxStageWater = 1;
        public int MaxStageMetal = 1;
        public int MaxStageSun = 1;
        public int MaxStageMoon = 1;

        public DungeonSessionData()
        {
            CreateSquad();
            Rewards = new List<Reward>();
        }

        /// <summary>
        /// Also called by the model to recreate the list whenever SquadSlots is null.
        /// </summary>
        public void CreateSquad()
        {
            SquadSlots = new List<SquadSlotData>();
        }
    }

    public class DungeonSessionModel : ISessionModel
    {
        private DungeonSessionData _sessionData;

        public DungeonSessionModel()
        {
            _sessionData = new DungeonSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            // Replaces the record; a record of another type becomes null through as, and every
            // later call that reads it then fails.
            _sessionData = sessionData as DungeonSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        /// <summary>
        /// squadPosition is the slot key. An existing slot is reused with the new hero and owner.
        /// </summary>
        public void AddHero(int idInstance, int squadPosition, int playerId)
        {
            // A null list is recreated first, so a record saved without slots still works.
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

            foreach (var el in _sessionData.SquadSlots)
            {
                if (el.DefId == squadPosition)
                {
                    el.HeroInstId = idInstance;
                    el.HeroPlayerId = playerId;
                    return;
                }
            }

            // No slot exists for this position yet, so a new one is appended; this method never
            // creates two slots with the same DefId.
            SquadSlotData sd = new SquadSlotData()
            {
                DefId = squadPosition,
                HeroInstId = idInstance,
                HeroPlayerId = playerId
            };

            _sessionData.SquadSlots.Add(sd);
        }

        /// <summary>
        /// Marks the slot for this position empty by zeroing HeroInstId; the owner id is left as it
        /// is, and an unknown position changes nothing.
        /// </summary>
        public void RemoveHero(int squadPosition)
        {
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

            foreach (var el in _sessionData.SquadSlots)
            {
                if (el.DefId == squadPosition)
                {
                    el.HeroInstId = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Toto je skor ako ClearHeroSlots, nezmazavam structury, len nastavim ze su prazdne
        /// </summary>
        public void ClearHeroes()
        {
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

            // Each slot keeps its DefId and owner, so the AddHero calls that follow in ApplySquad
            // overwrite these entries instead of appending new ones.
            for (int i = 0; i < _sessionData.SquadSlots.Count; i++)
            {
                _sessionData.SquadSlots[i].HeroInstId = 0;
            }
        }

        public DungeonSessionData GetData()
        {
            return _sessionData;
        }

        /// <summary>
        /// Drops all progress: squad, rewards and max stages return to a fresh record.
        /// </summary>
        public void Reset()
        {
            _sessionData = new DungeonSessionData();
        }


        public int GetMaxStage(ElementType elementType)
        {
            // Each element has its own counter; None falls into the throwing branch together with
            // any unlisted value.
            switch (elementType)
            {
                case ElementType.Water:
                    return _sessionData.MaxStageWater;
                case ElementType.Fire:
                    return _sessionData.MaxStageFire;
                case ElementType.Metal:
                    return _sessionData.MaxStageMetal;
                case ElementType.Sun:
                    return _sessionData.MaxStageSun;
                case ElementType.Moon:
                    return _sessionData.MaxStageMoon;
                case ElementType.None:
                default:
                    throw new Exception("DungeonSessionModel.GetMaxStage unhandled element:" + elementType);
            }
        }

        /// <summary>
        /// No range check here; DungeonModel.SetMaxStage(int) clamps before calling this.
        /// </summary>
        public void SetMaxStage(ElementType elementType, int stageId)
        {
            switch (elementType)
            {
                case ElementType.Water:
                    _sessionData.MaxStageWater = stageId;
                    break;
                case ElementType.Fire:
                    _sessionData.MaxStageFire = stageId;
                    break;
                case ElementType.Metal:
                    _sessionData.MaxStageMetal = stageId;
                    break;
                case ElementType.Sun:
                    _sessionData.MaxStageSun = stageId;
                    break;
                case ElementType.Moon:
                    _sessionData.MaxStageMoon = stageId;
                    break;
                case ElementType.None:
                default:
                    throw new Exception("DungeonSessionModel.SetMaxStage unhandled element:" + elementType);
            }
        }

        public List<string> GetAssetsToPreload()
        {
            return null;
        }

        /// <summary>
        /// Existing and new rewards go through one RewardsDictionary, and the stored list is
        /// replaced by its result, so a list obtained earlier from GetRewards no longer reflects
        /// what is stored.
        /// </summary>
        public void AddRewards(List<Reward> rewards)
        {
            RewardsDictionary rd = new RewardsDictionary();
            rd.AddRewards(_sessionData.Rewards);
            rd.AddRewards(rewards);

            _sessionData.Rewards = rd.ToList();
        }

        public List<Reward> GetRewards()
        {
            return _sessionData.Rewards;
        }

        /// <summary>
        /// Empties the stored list in place, so a list previously returned by GetRewards is emptied
        /// too.
        /// </summary>
        public void ClearRewards()
        {
            _sessionData.Rewards.Clear();
        }
    }
}
