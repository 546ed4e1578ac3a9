/*
 * Owns the HeroesSessionData object and applies hero changes to it by instance id. Lookups are
 * linear scans, and operations on an unknown id do nothing. ExportData and GetData return the live
 * object, so HeroModel's reads and later exports share one instance. Load swaps in the supplied
 * data, and Reset swaps in an empty set.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Game
{
    public class HeroesSessionModel : ISessionModel
    {
        private HeroesSessionData _sessionData;

        public HeroesSessionModel()
        {
            _sessionData = new HeroesSessionData();
        }
        
        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Load(ISessionData sessionData)
        {
            // The as-cast leaves _sessionData null when the argument is another ISessionData type.
            _sessionData = (sessionData as HeroesSessionData);
        }

        public HeroesSessionData GetData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new HeroesSessionData();
        }

        /// <summary>
        /// Returns the first record with that instance id, or null.
        /// </summary>
        private HeroSessionData FindHero(int idInstance)
        {
            foreach (HeroSessionData heroSessionData in _sessionData.Heroes)
            {
                if (heroSessionData.InstId == idInstance)
                {
                    return heroSessionData;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends without a duplicate check; HeroModel calls HasHero first.
        /// </summary>
        public void AddHero(HeroSessionData heroSessionData)
        {
            _sessionData.Heroes.Add(heroSessionData);
        }

        /// <summary>
        /// Matches by InstId, not by reference.
        /// </summary>
        public bool HasHero(HeroSessionData heroSessionData)
        {
            foreach (HeroSessionData session in _sessionData.Heroes)
            {
                if (session.InstId == heroSessionData.InstId)
                {
                    return true;
                }
            }

            return false;
        }

        public void RemoveHero(int idInstance)
        {
            HeroSessionData heroSessionData = FindHero(idInstance);
            if (heroSessionData != null)
            {
                _sessionData.Heroes.Remove(heroSessionData);
            }
        }

        /// <summary>
        /// Raises Level by exactly one; no cap is checked here.
        /// </summary>
        public void LevelUpHero(int idInstance)
        {
            HeroSessionData heroSessionData = FindHero(idInstance);
            if (heroSessionData != null)
            {
                heroSessionData.Level++;
            }
        }

        public void SetAdvanceNeeded(int idInstance, bool value)
        {
            HeroSessionData heroSessionData = FindHero(idInstance);
            if (heroSessionData != null)
            {
                heroSessionData.IsAdvanceNeeded = value;
            }
        }

        public void EvolveHero(int idInstance)
        {
            HeroSessionData heroSessionData = FindHero(idInstance);
            if (heroSessionData != null)
            {
                heroSessionData.EvolveLevel++;
            }
        }

        public int GetHeroesStorageCapacity()
        {
            return _sessionData.Capacity;
        }

        public void SetHeroesStorageCapacity(int value)
        {
            _sessionData.Capacity = value;
        }

        /// <summary>
        /// Appends without checking; AddNewHero checks WasHeroOwned before calling this.
        /// </summary>
        public void SetHeroOwned(int heroId)
        {
            _sessionData.OwnedHeroes.Add(heroId);
        }

        public bool WasHeroOwned(int heroId)
        {
            return _sessionData.OwnedHeroes.Contains(heroId);
        }
    }
}
