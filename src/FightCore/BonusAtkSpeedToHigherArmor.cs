/*
 * Gives the holder a percentage attack-speed buff while its current target has more total armor
 * than the holder. The inner buff is built once when first added. After that, each target change
 * adds it or removes a stack, and removing this buff removes a stack of it as well.
 */
namespace DalleMex.FightCore
{
    public class BonusAtkSpeedToHigherArmor : CustomBuff
    {
        /// <summary>
        /// One shared instance: every grant and removal acts on this same object rather than on
        /// fresh copies.
        /// </summary>
        private Buff _atkSpeedBuff;

        public override void OnAdded()
        {
            base.OnAdded();

            Unit.Fight.Events.UnitChangedTarget.Add(OnUnitChangedTarget);

            // Only built on the first add; later re-adds reuse it. It lasts until removed
            // (Duration -1) and uses this buff's Value as the percentage.
            if (_atkSpeedBuff == null)
            {
                var data = new BuffSkillData()
                {
                    Additive = true,
                    BuffStatSource = BuffStatSource.Caster,
                    BuffTargeting = BuffTargeting.None,
                    BuffValueSource = BuffValueSource.BuffValue,
                    BuffValueStat = StatName.AtkSpeed,
                    Chance = 1,
                    Duration = -1,
                    Id = Id + "AtkSpeed",
                    SkillForStats = Skill,
                    Target = DalleMex.FightCore.Target.Self,
                    TargetModifier = TargetModifier.One,
                    TickRate = 0,
                    Value = Value,
                    ValueIsPercentage = true
                };
                _atkSpeedBuff = BuffFactory.CreateBuff(data, Skill, Unit);
            }
        }

        public override void OnRemoved()
        {
            Unit.Fight.Events.UnitChangedTarget.Remove(OnUnitChangedTarget);
            // Also runs when the inner buff is not currently attached, since RemoveOneStack does
            // not check for its presence.
            Unit.BuffManager.RemoveOneStack(_atkSpeedBuff);
            base.OnRemoved();
        }

        private void OnUnitChangedTarget(Unit unit, Unit target)
        {
            if (unit == Unit)
            {
                // No target counts as not higher. Example: target armor 50 against own 40 grants
                // the buff; 40 against 40 removes it.
                if (target != null && target.GetTotalStatValue(StatName.Armor) > Unit.GetTotalStatValue(StatName.Armor))
                {
                    Unit.BuffManager.AddBuff(_atkSpeedBuff);
                }
                else
                {
                    Unit.BuffManager.RemoveOneStack(_atkSpeedBuff);
                }
            }
        }
    }
}
