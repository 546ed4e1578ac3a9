/*
 * Stores a hero's equipment as item ids per slot plus a rune record, where 0 means the slot is
 * empty. GetItemIdByType and EquipItem map the Armor, Gloves, Jewerly and Boots types onto their
 * fields, and the weapon has its own accessors.
 */
namespace DalleMex.Game
{
    public class EquipmentSessionData
    {
        public int WeaponId;
        public int ArmorId;
        public int GlovesId;
        public int BootsId;
        public int JewerlyId;
        public RuneSessionData Rune;

        public EquipmentSessionData()
        {
            // Rune is created up front, so it starts out non-null.
            Rune = new RuneSessionData();
        }

        public int GetWeaponId()
        {
            return WeaponId;
        }

        /// <summary>
        /// Any type other than these four returns 0, the same value as an empty slot.
        /// </summary>
        public int GetItemIdByType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Armor:
                    return ArmorId;
                case ItemType.Gloves:
                    return GlovesId;
                case ItemType.Jewerly:
                    return JewerlyId;
                case ItemType.Boots:
                    return BootsId;
                default:
                    return 0;
            }
        }

        public void EquipWeapon(int weaponId)
        {
            WeaponId = weaponId;
        }

        /// <summary>
        /// A type outside the four slots matches no case, so nothing changes.
        /// </summary>
        public void EquipItem(int itemId, ItemType type)
        {
            switch (type)
            {
                case ItemType.Armor:
                    ArmorId = itemId;
                    break;
                case ItemType.Gloves:
                    GlovesId = itemId;
                    break;
                case ItemType.Jewerly:
                    JewerlyId = itemId;
                    break;
                case ItemType.Boots:
                    BootsId = itemId;
                    break;
            }
        }

        public void UnEquipWeapon()
        {
            WeaponId = 0;
        }
    }
}
