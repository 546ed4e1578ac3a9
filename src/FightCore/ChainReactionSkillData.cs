/*
 * Serializable chain settings; ChainReactionSkill parses JumpTargeting, Trigger and
 * TriggerSkillType as enum names and reads the jump options directly.
 */
using System;

namespace DalleMex.FightCore {
    [Serializable]
    public class ChainReactionSkillData : SkillData {
        public float JumpCoef;
        public int NumberOfJumps;
        public bool CanHitSameAgain;
        public bool IgnoreFirst;
        public bool Heal;
        public string JumpTargeting;
        public bool PreferringNonHitTarget;
        public string Trigger;
        public string TriggerSkillType;
        public int TriggerLimit;
        public double TriggerValue;
        public int TriggerDelay;
    }
}
