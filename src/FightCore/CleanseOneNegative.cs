/*
 * On being added, removes one randomly picked negative buff from the holder, if it has any.
 */
namespace DalleMex.FightCore
{
    public class CleanseOneNegative : CustomBuff
    {
        public override void OnAdded()
        {
            base.OnAdded();
            var negativeBuffs = Unit.BuffManager.GetNegativeBuffs();
            if (negativeBuffs.Count > 0)
            {
                var randomIndex = Unit.Fight.Random.Int(0, negativeBuffs.Count);
                var randomBuff = negativeBuffs[randomIndex];
                // Removes by Id, so every stack sharing the picked buff's Id goes, not just that
                // one.
                Unit.BuffManager.RemoveBuff(randomBuff.Id);
            }
        }
    }
}
