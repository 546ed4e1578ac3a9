/*
 * One weapon level row and the table wrapper around its list. The level number serves as both
 * keys, so level 7 gives DefId 7 and Id "7".
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public class WeaponLevelDefData : Definition, IDefItem
    {
        public int level;
        public int xp;
        public int dps;
        public int xp_for_fuse;
        public string selling_currency;
        public long selling_price;

        public WeaponLevelDefData()
        {
        }

        public string Id => level.ToString();

        public int DefId => level;

        public void Parse()
        {
        }
    }

    [System.Serializable]
    public struct WeaponLevelsDefData : DefData<WeaponLevelDefData>
    {
        public System.Collections.Generic.List<WeaponLevelDefData> WeaponLevels;

        public System.Collections.Generic.List<WeaponLevelDefData> Data
        {
            get
            {
                return WeaponLevels;
            }
            set
            {
                WeaponLevels = value;
            }
        }
    }
}
