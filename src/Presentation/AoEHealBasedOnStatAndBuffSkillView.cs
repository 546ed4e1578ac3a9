/*
 * Adds a single receiving effect prefab to the base skill view, nothing more.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class AoEHealBasedOnStatAndBuffSkillView : SkillView
    {
        public FightEffect ReceivingEffectPrefab;
    }
}
