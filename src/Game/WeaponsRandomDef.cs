/*
 * One row of the random weapon table and the wrapper around its list. Each row pairs an id and
 * def_id with a weapon_quality and a weapon_class string. Parse does no work, so the strings stay
 * as loaded.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public class WeaponRandomDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        public string weapon_quality;
        public string weapon_class;

        public WeaponRandomDefData()
        {
        }

        public string Id => id;

        public int DefId => def_id;

        public void Parse()
        {
        }
    }
    [System.Serializable]
    public struct WeaponsRandomDefData : DefData<WeaponRandomDefData>
    {
        public System.Collections.Generic.List<WeaponRandomDefData> WeaponsRandom;

        public System.Collections.Generic.List<WeaponRandomDefData> Data
        {
            get
            {
                return WeaponsRandom;
            }
            set
            {
                WeaponsRandom = value;
            }
        }
    }
}
