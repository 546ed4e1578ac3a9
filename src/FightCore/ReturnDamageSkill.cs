/*
 * A passive skill that reflects damage: when its own unit receives damage from a skill of the
 * configured type, it deals a fraction back to that skill's unit. OnUnitDamageReceived computes
 * the amount into _damageBack, and Use applies it without crit or miss.
 */
namespace DalleMex.FightCore {
    public class ReturnDamageSkill : Skill, IPassiveSkill {
        private ReturnDamageSkillData _data;
        private TriggerSkillType _triggerSkillType;

        private double _damageBack;
        
        public override void SetData(SkillData data) {
            base.SetData(data);
            _data = data as ReturnDamageSkillData;
            _triggerSkillType = FightUtils.ToEnum<TriggerSkillType>(_data.TriggerSkillType);
        }
        
        public override void AddToUnit(Unit unit) {
            base.AddToUnit(unit);
            Fight.Events.UnitReceivedDamage.Add(OnUnitDamageReceived);
        }

        private void OnUnitDamageReceived(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult) {
            if(Unit != unit) {
                return;
            }

            // Ignoring damage from any ReturnDamageSkill keeps two reflecting units from bouncing
            // damage back and forth.
            if (skill is ReturnDamageSkill) {
                return;
            }
            if (skill.IsTriggerSkillType(_triggerSkillType)) {
                // FinalDamage 200 with DamageCoef 0.25 returns 50.
                _damageBack = damageResult.FinalDamage * _data.DamageCoef;
                Use(skill.Unit);
            }
        }

        /// <summary>
        /// The result is reported whatever its outcome, and base.Use runs only after the damage is
        /// dealt.
        /// </summary>
        public override void Use(Unit target) {
            if (Unit.Status.CanUsePassiveSkills) {
                DamageParameters damageParameters = DamageParameters.GetDefault();
                damageParameters.CanCrit = false;
                damageParameters.CanMiss = false;
                DamageResult result = target.Damage(null, this, _damageBack, damageParameters);
                OnDamageDealt(result);
                OnDamageDealtCumulative(result, 1);
                base.Use(target);
            }
        }
    }
}
