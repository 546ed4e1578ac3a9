/*
 * Holds a unit's items in insertion order. Update passes the time step to each item, and AddItem
 * appends without checking for duplicates.
 */
using System.Collections.Generic;

namespace DalleMex.FightCore
{
    public class Items
    {
        public Unit Unit;
        
        public List<Item> List = new List<Item>();

        public void Update(double deltaTime)
        {
            foreach (Item item in List) {
                item.Update(deltaTime);
            }
        }

        public void AddItem(Item item)
        {
            List.Add(item);
        }
    }
}
