/*
 * Serves the weapon table. Parse resolves every row against the shared DefinitionsModel, and the
 * query methods return new lists filtered by id, profession type string and quality. The class
 * also maps a WeaponType to its badge asset name and lists the frame and background assets to
 * preload.
 */
using DalleMex.CatsApplication;
using System.Collections.Generic;

namespace DalleMex.Game
{
    public class WeaponsDefModel : DefModel<WeaponsDefData, WeaponDefData>
    {
        private readonly DefinitionsModel _definitionsModel;

        public WeaponsDefModel(DefinitionsModel definitionsModel)
        {
            _definitionsModel = definitionsModel;
        }

        /// <summary>
        /// Each row looks up skills and stats through _definitionsModel, so those tables must be
        /// loaded before this runs.
        /// </summary>
        public override void Parse()
        {
            foreach (WeaponDefData weaponDefData in _table.Weapons)
            {
                weaponDefData.Parse(_definitionsModel);
            }
        }

        /// <summary>
        /// "WithoutDefault" means weapons of Default quality are left out.
        /// </summary>
        public List<WeaponDefData> GetDefinitionsWithoutDefault()
        {
            List<WeaponDefData> weapons = new List<WeaponDefData>();
            foreach (WeaponDefData weaponDefData in _table.Weapons)
            {
                if (weaponDefData.QualityType != QualityType.Default)
                {
                    weapons.Add(weaponDefData);
                }
            }
            return weapons;
        }

        /// <summary>
        /// A null or empty argument turns that filter off. (null, null) returns every weapon, and
        /// (id, null) returns the rows whose id_weapon equals id. The comparisons are exact,
        /// case-sensitive matches against the raw columns.
        /// </summary>
        public List<WeaponDefData> GetDefinitionsByFilter(string weaponId, string profession)
        {
            List<WeaponDefData> weapons = new List<WeaponDefData>();
            foreach (WeaponDefData weaponDefData in _table.Weapons)
            {
                if(string.IsNullOrEmpty(weaponId) || weaponId == weaponDefData.id_weapon)
                {
                    if(string.IsNullOrEmpty(profession) || profession == weaponDefData.type)
                    {
                        weapons.Add(weaponDefData);
                    }
                }
            }
            return weapons;
        }

        /// <summary>
        /// Default-quality rows are left out in every case. quality is compared with
        /// QualityType.ToString(), so it must equal the enum member name, not the raw quality
        /// column. profession is compared with the raw type column.
        /// </summary>
        public List<WeaponDefData> GetDefinitionsByFilterWithoutDefault(string profession, string quality)
        {
            List<WeaponDefData> weapons = new List<WeaponDefData>();
            foreach (WeaponDefData weaponDefData in _table.Weapons)
            {
                if (weaponDefData.QualityType != QualityType.Default)
                {
                    if (string.IsNullOrEmpty(quality) || quality == weaponDefData.QualityType.ToString())
                    {
                        if (string.IsNullOrEmpty(profession) || profession == weaponDefData.type)
                        {
                            weapons.Add(weaponDefData);
                        }
                    }
                }
            }
            return weapons;
        }

        /// <summary>
        /// Returns null for any WeaponType the switch does not list.
        /// </summary>
        public static string GetProfessionIcon(WeaponType weaponType)
        {
            string weaponIconName = null;

            switch (weaponType)
            {
                case WeaponType.Mage:
                    weaponIconName = "CannoneerProfessionBadge";
                    break;
                case WeaponType.Ranger:
                    weaponIconName = "HunterProfessionBadge";
                    break;
                case WeaponType.Support:
                    weaponIconName = "SupportProfessionBadge";
                    break;
                case WeaponType.Warrior:
                    weaponIconName = "FighterProfessionBadge";
                    break;
            }
            return weaponIconName;
        }

        /// <summary>
        /// Frame and background asset names, in four pairs.
        /// </summary>
        public override List<string> GetAssetsToPreload()
        {
            return new List<string>
            {
                "WeaponIconFrameCommon",
                "WeaponIconBackgroundCommon",
                "WeaponIconFrameEpic",
                "WeaponIconBackgroundEpic",
                "WeaponIconFrameRare",
                "WeaponIconBackgroundRare",
                "WeaponIconFrameLeg",
                "WeaponIconBackgroundLeg"
            };
        }
    }
}
