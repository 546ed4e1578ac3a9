/*
 * Extends the stat-based area damage skill so that buffs follow the damage pass. If the first buff
 * entry targets Target, every unit that was actually damaged gets the buffs; otherwise only the
 * unit the skill was aimed at does. SetData hands the parsed buff entries and their distribution
 * mode to a BuffComponent.
 */
using System;

namespace DalleMex.FightCore
{
    public class AoEDamageBasedOnStatAndBuffSkill : AoEDamageBasedOnStatSkill
    {
        private AoEDamageBasedOnStatAndBuffSkillData _data;

        private readonly BuffComponent _buffComponent = new BuffComponent();

        public override void SetData(SkillData data)
        {
            base.SetData(data);
            _data = data as AoEDamageBasedOnStatAndBuffSkillData;

            if (_data == null)
            {
                throw new Exception("AoEDamageBasedOnStatAndBuffSkill.SetData wrong data: " + data);
            }

            var buffDistribution = _data.BuffDistribution.ToEnum<BuffDistribution>();
            _buffComponent.Init(this, _data.BuffSkillDatas, buffDistribution);
        }

        protected override void Execute(Unit target)
        {
            // Damage runs first so HitTargets already lists the units hit this time, leaving out
            // dodges, misses and dead targets.
            base.Execute(target);

            // Only the first entry's Target picks the branch for all entries, so the data needs at
            // least one buff entry.
            if (_data.BuffSkillDatas[0].Target == DalleMex.FightCore.Target.Target)
            {
                foreach (var unit in HitTargets)
                {
                    _buffComponent.ProcessBuffSkillData(unit, null);
                }
            }
            else
            {
                _buffComponent.ProcessBuffSkillData(target, null);
            }
        }
    }
}
