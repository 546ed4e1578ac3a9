/*
 * Serializable basic-attack timings plus target strings that BasicAttackSkill parses as enums.
 */
using System;

namespace DalleMex.FightCore {
    [Serializable]
    public class BasicAttackSkillData : SkillData {
        public int ActionTime;
        public int FinishTime;
        public string Targeting;
        public string Target;
    }
}
