using System.Reflection;

namespace DalleMex.FightCore
{
    /// <summary>
    /// Builds a buff from a skill's BuffSkillData and the fight's BuffData with the same Id. The
    /// data's Code names the buff class in this namespace; without a Code the buff is a
    /// TickrateBuff when it has a TickRate and a plain Buff otherwise.
    /// </summary>
    public class BuffFactory
    {
        /// <summary>
        /// Returns null, with an error logged, for an Id the fight has no data for or a Code that
        /// names no buff class.
        /// </summary>
        public Buff CreateBuff(BuffSkillData data, Skill skill, Unit target)
        {
            BuffData buffData;
            if (!skill.Fight.Buffs.TryGetValue(data.Id, out buffData))
            {
                Log.Error("Error BuffFactory - missing buff data for id: " + data.Id);
                return null;
            }

            Buff buff;
            if (!string.IsNullOrEmpty(buffData.Code))
            {
                string type = typeof(Buff).Namespace + "." + buffData.Code;
                buff = Assembly.GetExecutingAssembly().CreateInstance(type) as Buff;
                if (buff == null)
                {
                    Log.Error("Error BuffFactory - failed to create buff id: " + data.Id + " type: " + type);
                    return null;
                }
            }
            else if (data.TickRate > 0)
            {
                buff = new TickrateBuff();
            }
            else
            {
                buff = new Buff();
            }

            buff.SetData(buffData, data, skill, GetValue(data, skill, target));
            return buff;
        }

        /// <summary>
        /// The data's Value scaled by its source: a stat of the caster or the target, or what the
        /// stats skill (SkillForStats, else the applying skill) has dealt. None and BuffValue give
        /// the Value itself.
        /// </summary>
        private static double GetValue(BuffSkillData data, Skill skill, Unit target)
        {
            var statsSkill = data.SkillForStats ?? skill;
            switch (data.BuffValueSource)
            {
                case BuffValueSource.Stat:
                    var statSource = data.BuffStatSource == BuffStatSource.Target ? target : skill.Unit;
                    return statSource.GetTotalStatValue(data.BuffValueStat) * data.Value;
                case BuffValueSource.DamageDone:
                    return statsSkill.Stats.GetValue(StatName.DamageDone) * data.Value;
                case BuffValueSource.DamageDoneCumulative:
                    return statsSkill.Stats.GetValue(StatName.DamageDoneCumulative) * data.Value;
                case BuffValueSource.HealingDone:
                    return statsSkill.Stats.GetValue(StatName.HealingDone) * data.Value;
                case BuffValueSource.HealingDoneCumulative:
                    return statsSkill.Stats.GetValue(StatName.HealingDoneCumulative) * data.Value;
                case BuffValueSource.TotalDamageDone:
                    return statsSkill.Stats.GetValue(StatName.TotalDamageDone) * data.Value;
                case BuffValueSource.TotalHealingDone:
                    return statsSkill.Stats.GetValue(StatName.TotalHealingDone) * data.Value;
                default:
                    return data.Value;
            }
        }
    }
}
