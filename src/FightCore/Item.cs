/*
 * Wraps one ItemData; Items.Update forwards time steps here, to an empty body.
 */
namespace DalleMex.FightCore
{
    public class Item
    {
        public ItemData Data;
        
        public void Update(double deltaTime)
        {
        }
    }
}
