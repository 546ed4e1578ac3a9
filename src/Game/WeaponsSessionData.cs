/*
 * Saved weapon storage: one WeaponSessionData per weapon instance, found by InstId, plus the
 * storage Capacity. Capacity stays 0 until it is set.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class WeaponSessionData
    {
        public int InstId;
        public int DefId;
        public int Level;
        public int EquippedBy;
        public long Xp;
    }

    [Serializable]
    public class WeaponsSessionData : ISessionData
    {
        public List<WeaponSessionData> Weapons;
        public int Capacity;

        public WeaponsSessionData()
        {
            Weapons = new List<WeaponSessionData>();
        }
    }
}
