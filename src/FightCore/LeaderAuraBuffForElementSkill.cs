/*
 * Applies a fixed set of buffs when the skill is attached to a unit. SetData gives the parsed buff
 * list and its distribution to a BuffComponent, and AddToUnit then processes it, so SetData must
 * run first.
 */
using System;

namespace DalleMex.FightCore {
    public class LeaderAuraBuffForElementSkill : Skill {
        
        private LeaderAuraBuffForElementSkillData _data;
        private readonly BuffComponent _buffComponent = new BuffComponent();
        
        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as LeaderAuraBuffForElementSkillData;
            if (_data == null) {
                throw new Exception("LeaderAuraBuffForElementSkill.SetData wrong data: " + data);
            }
            _buffComponent.Init(this, _data.BuffSkillDatas, FightUtils.ToEnum<BuffDistribution>(_data.BuffDistribution));
        }

        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            // Buffs are processed once at attach time, with no triggering source or target passed.
            _buffComponent.ProcessBuffSkillData(null, null);
        }
    }
}
