/*
 * Builds an Item by storing the given ItemData reference in a new instance.
 */
namespace DalleMex.FightCore
{
    public static class ItemFactory
    {
        public static Item FromData(ItemData itemData)
        {
            return new Item
            {
                Data = itemData
            };
        }
    }
}
