/*
 * On being added, removes every positive buff from the holder.
 */
namespace DalleMex.FightCore
{
    public class CleansePositiveBuffs : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            Unit.BuffManager.RemovePositiveBuffs();
        }
    }
}
