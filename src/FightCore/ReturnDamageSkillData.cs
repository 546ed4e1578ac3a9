/*
 * Serializable reflection fraction plus trigger skill type name for ReturnDamageSkill.
 */
using System;

namespace DalleMex.FightCore {
    [Serializable]
    public class ReturnDamageSkillData : SkillData {
        public float DamageCoef;
        public string TriggerSkillType;
    }
}
