/*
 * Plain data for one buff a skill can grant. BuffComponent reads it for chance and targeting and
 * passes it to Skill.AddBuffToUnit to build the buff; Skill and StealStatComponent also create
 * entries in code.
 */
namespace DalleMex.FightCore
{
    public class BuffSkillData
    {
        public string Id;
        public double Value;
        public int Duration;
        public bool ValueIsPercentage;
        public bool Additive;
        /// <summary>
        /// Compared against a draw between 0 and 1 in BuffComponent.HandleChance.
        /// </summary>
        public float Chance;
        public Target Target;
        public TargetModifier TargetModifier;
        public BuffTargeting BuffTargeting;
        public BuffValueSource BuffValueSource;
        public int TickRate;
        public StatName BuffValueStat;
        public BuffStatSource BuffStatSource;
        /// <summary>
        /// Filled in by BuffComponent just before each apply with the triggering skill, or null.
        /// </summary>
        public Skill SkillForStats;

        public override string ToString()
        {
            return string.Format("[BuffSkillData Id:{0}, Value:{1}, Duration:{2}, ValueIsPercentage:{3}, Additive:{4}, Chance:{5}, Target:{6}, TargetModifier:{7}, BuffTargeting:{8}, BuffValueSource:{9}, TickRate:{10}, BuffValueStat:{11}, BuffStatSource:{12}, SkillForStats:{13}]", Id, Value, Duration, ValueIsPercentage, Additive, Chance, Target, TargetModifier, BuffTargeting, BuffValueSource, TickRate, BuffValueStat, BuffStatSource, SkillForStats);
        }
    }
}
