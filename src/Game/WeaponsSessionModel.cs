/*
 * Owns the saved weapon list and capacity, and offers lookup, add, remove and level updates on
 * them. The constructor and Reset give an empty instance.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class WeaponsSessionModel : ISessionModel
    {
        private WeaponsSessionData _sessionData;

        public WeaponsSessionModel()
        {
            _sessionData = new WeaponsSessionData();
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        /// <summary>
        /// The as cast sets the data to null for any other ISessionData type.
        /// </summary>
        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as WeaponsSessionData;
        }

        public WeaponsSessionData GetData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new WeaponsSessionData();
        }

        /// <summary>
        /// Scans the list in order and returns the first weapon with a matching InstId, or null
        /// when none matches.
        /// </summary>
        public WeaponSessionData FindWeapon(int idInstance)
        {
            foreach (WeaponSessionData weapon in _sessionData.Weapons)
            {
                if (weapon.InstId == idInstance)
                {
                    return weapon;
                }
            }
            return null;
        }

        public void AddWeapon(WeaponSessionData weaponSessionData)
        {
            _sessionData.Weapons.Add(weaponSessionData);
        }

        /// <summary>
        /// List.Remove matches by reference here, because WeaponSessionData does not override
        /// Equals. Pass the instance held in the list, such as one returned by FindWeapon.
        /// </summary>
        public void RemoveWeapon(WeaponSessionData weaponSessionData)
        {
            _sessionData.Weapons.Remove(weaponSessionData);
        }

        /// <summary>
        /// Unknown instance ids are ignored. Xp is replaced with the given value, not added to.
        /// </summary>
        public void LevelUpWeapon(int idInstance, int nextLevel, long xp)
        {
            WeaponSessionData weapon = FindWeapon(idInstance);
            if (weapon != null)
            {
                weapon.Level = nextLevel;
                weapon.Xp = xp;
            }
        }

        public int GetWeaponsStorageCapacity()
        {
            return _sessionData.Capacity;
        }

        public void SetWeaponsStorageCapacity(int value)
        {
            _sessionData.Capacity = value;
        }

    }
}
