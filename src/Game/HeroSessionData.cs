/*
 * Serializable persisted record of one owned hero, holding its identity, progression, equipment
 * and a list of integer locks. Locks are matched by LockType, and AddLock does not check for
 * duplicates, so adding lock 3 twice and removing it once leaves HasLock(3) true.
 */
using System;
using System.Collections.Generic;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Game
{
    [Serializable]
    public class HeroSessionData
    {
        public int InstId;
        public int DefId;
        public int EvolveLevel;
        public bool IsAdvanceNeeded;
        public int Level;
        /// <summary>
        /// Defaults to 1; CreateHeroSessionData overwrites it with the current player id.
        /// </summary>
        public int PlayerId = 1;
        public EquipmentSessionData Equipment = new EquipmentSessionData();
        public List<HeroLockSessionData> Locks = new List<HeroLockSessionData>();
        public void AddLock(int lockId)
        {
            HeroLockSessionData lockSessionData = new HeroLockSessionData() { LockType = lockId };
            Locks.Add(lockSessionData);
        }
        /// <summary>
        /// Removes only the first matching entry; an absent lock changes nothing.
        /// </summary>
        public void RemoveLock(int lockId)
        {
            HeroLockSessionData toRemove = null;
            foreach (HeroLockSessionData lockSessionData in Locks)
            {
                if (lockSessionData.LockType == lockId)
                {
                    toRemove = lockSessionData;
                    break;
                }
            }

            if (toRemove != null)
            {
                Locks.Remove(toRemove);
            }
        }
        public bool HasLock(int lockId)
        {
            foreach (HeroLockSessionData lockSessionData in Locks)
            {
                if (lockSessionData.LockType == lockId)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
