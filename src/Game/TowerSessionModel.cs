/*
 * Owns the live TowerSessionData and edits its squad slots (keyed by slot DefId), its maximum
 * stage and its accumulated rewards. Load and Reset replace the held object, while ExportData and
 * GetData return it directly, so changes made through the model are what gets exported. The squad
 * methods first recreate a null SquadSlots list, so they also work on data loaded without one.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Game
{
    public class TowerSessionModel : ISessionModel
    {
        private TowerSessionData _sessionData;

        public TowerSessionModel()
        {
            _sessionData = new TowerSessionData();
        }

        /// <summary>
        /// A value that is not a TowerSessionData leaves the model holding null.
        /// </summary>
        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as TowerSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        /// <summary>
        /// squadPosition is matched against the slot DefId. An existing slot gets the new hero and
        /// playerId.
        /// </summary>
        public void AddHero(int idInstance, int squadPosition, int playerId)
        {
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

        	foreach (SquadSlotData squadSlot in _sessionData.SquadSlots)
            {
                if (squadSlot.DefId == squadPosition)
                {
                    squadSlot.HeroInstId = idInstance;
                    squadSlot.HeroPlayerId = playerId;
                    return;
                }
            }

            // No slot with this DefId exists yet, so one is appended; slots keep the order in
            // which they were first filled.
            SquadSlotData newSquadSlot = new SquadSlotData
            {
                DefId = squadPosition,
                HeroInstId = idInstance,
                HeroPlayerId = playerId
            };

            _sessionData.SquadSlots.Add(newSquadSlot);
        }

        /// <summary>
        /// Only HeroInstId is zeroed: the slot and its HeroPlayerId remain, and a position with no
        /// slot is ignored.
        /// </summary>
        public void RemoveHero(int squadPosition)
        {
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

            foreach (SquadSlotData squadSlot in _sessionData.SquadSlots)
            {
                if (squadSlot.DefId == squadPosition)
                {
                    squadSlot.HeroInstId = 0;
                    return;
                }
            }
        }
        
        /// <summary>
        /// Empties every slot's hero but keeps the slots, so later AddHero calls reuse them.
        /// </summary>
        public void ClearHeroes()
        {
            if (_sessionData.SquadSlots == null)
            {
                _sessionData.CreateSquad();
            }

            for (int i = 0; i < _sessionData.SquadSlots.Count; ++i)
            {
                _sessionData.SquadSlots[i].HeroInstId = 0;
            }
        }

        public TowerSessionData GetData()
        {
            return _sessionData;
        }
        
        public void Reset()
        {
            _sessionData = new TowerSessionData();
        }

        public int GetMaxStage()
        {
            return _sessionData.MaxStage;
        }

        public void SetMaxStage(int stageId)
        {
            _sessionData.MaxStage = stageId;
        }

        /// <summary>
        /// The tower session has no assets to preload.
        /// </summary>
        public List<string> GetAssetsToPreload()
        {
            return null;
        }

        /// <summary>
        /// Existing rewards are fed in first, then the new ones; the merged result from
        /// RewardsDictionary replaces the stored list with a new one.
        /// </summary>
        public void AddRewards(List<Reward> rewards)
        {
            var rewardsDictionary = new RewardsDictionary();
            rewardsDictionary.AddRewards(_sessionData.Rewards);
            rewardsDictionary.AddRewards(rewards);
            _sessionData.Rewards = rewardsDictionary.ToList();
        }

        public List<Reward> GetRewards()
        {
            return _sessionData.Rewards;
        }

        /// <summary>
        /// Clears the stored list in place, so a list earlier returned by GetRewards is emptied
        /// too, unless AddRewards has replaced it since.
        /// </summary>
        public void ClearRewards()
        {
            _sessionData.Rewards.Clear();
        }
    }
}
