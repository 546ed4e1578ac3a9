/*
 * Defines a weapon row as loaded and resolves it into usable data once the skill and stat tables
 * are available. Parse(DefinitionsModel) converts the raw string columns into skill references,
 * profession and quality enums, a tag list and a stat dictionary. The parameterless Parse does
 * nothing, so the resolved members are set only through the overload. WeaponsDefData wraps the
 * list of rows for the table loader.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    [Serializable]
    public class WeaponDefData : Definition, IDefItem
    {
        public string id_weapon = string.Empty;
        public int def_id;
        public string name = string.Empty;
        public string tag = string.Empty;
        /// <summary>
        /// Tags, BasicAttack, SpecialSkill, PassiveSkills, Stats, ProfessionType, QualityType and
        /// QualityInt are set only by Parse(DefinitionsModel).
        /// </summary>
        public List<string> Tags { get; private set; }
        public string type = string.Empty;
        public string icon = string.Empty;
        public long range;
        public string range_text = string.Empty;
        public string attack_speed_text = string.Empty;
        public SkillDefData BasicAttack { get; private set; }
        public SkillDefData SpecialSkill { get; private set; }
        public List<SkillDefData> PassiveSkills { get; private set; }
        public string stat_1 = string.Empty;
        public double stat_1_value;
        public bool stat_1_value_is_percentage;
        public string stat_2 = string.Empty;
        public double stat_2_value;
        public bool stat_2_value_is_percentage;
        public string basic_attack = string.Empty;
        public string special_skill = string.Empty;
        public string passive_skills = string.Empty;
        public string quality = string.Empty;
        public float dps_coef;
        public float upgrade_cost_coef;
        public string prefab_main = string.Empty;
        public string prefab_back = string.Empty;
        public long attack_speed;
        public double energy_per_basic_attack;
        public double hit_chance;
        public double projectile_speed;
        public double projectile_speed_special;

        public Dictionary<StatName, List<StatData>> Stats;

        public ProfessionType ProfessionType;
        public QualityType QualityType;
        public int QualityInt;

        public WeaponDefData() { }

        public string Id => id_weapon;

        public int DefId => def_id;

        public void Parse()
        {
        }

        public void Parse(DefinitionsModel definitionsModel)
        {
            // Split without options keeps empty parts. The default empty tag gives a one-element
            // list holding "", and "a,,b" gives three entries.
            Tags = new List<string>(tag.Split(','));

            // Empty skill columns map to null instead of being looked up.
            BasicAttack = string.IsNullOrEmpty(basic_attack) ? null : 
                definitionsModel.SkillsDefModel.GetDefinition(basic_attack);

            SpecialSkill = string.IsNullOrEmpty(special_skill) ? null : 
                definitionsModel.SkillsDefModel.GetDefinition(special_skill);

            ProfessionType = FightCore.FightUtils.ToEnum<ProfessionType>(type);
            QualityType = FightCore.FightUtils.ToEnum<QualityType>(quality);
            // QualityInt caches the integer value underlying QualityType.
            QualityInt = (int)QualityType;

            // Unlike tag, empty entries are dropped here, so "s1,,s2" resolves two passive skills.
            // An empty column gives an empty list.
            string[] skillIds = passive_skills.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            PassiveSkills = new List<SkillDefData>();
            foreach (string skillId in skillIds)
            {
                SkillDefData skillDef = definitionsModel.SkillsDefModel.GetDefinition(skillId);
                PassiveSkills.Add(skillDef);
            }

            // Each of the two stat columns adds one StatData under its StatName. If both columns
            // name the same stat, that key's list holds two entries, each with its own value and
            // percentage flag.
            Stats = new Dictionary<StatName, List<StatData>>();

            if (!string.IsNullOrEmpty(stat_1))
            {
                StatName statName = FightUtils.ToEnum<StatName>(stat_1);
                if (!Stats.ContainsKey(statName))
                {
                    Stats.Add(statName, new List<StatData>());
                }

                Stats[statName].Add(new StatData 
                { 
                    Definition = definitionsModel.StatsDefModel.GetDefinition(stat_1), 
                    Value = stat_1_value,
                    IsPercentage = stat_1_value_is_percentage
                });
            }

            if (!string.IsNullOrEmpty(stat_2))
            {
                StatName statName = FightUtils.ToEnum<StatName>(stat_2);
                if (!Stats.ContainsKey(statName))
                {
                    Stats.Add(statName, new List<StatData>());
                }

                Stats[statName].Add(new StatData 
                { 
                    Definition = definitionsModel.StatsDefModel.GetDefinition(stat_2), 
                    Value = stat_2_value,
                    IsPercentage = stat_2_value_is_percentage
                });
            }
        }
    }

    [Serializable]
    public struct WeaponsDefData : DefData<WeaponDefData>
    {
        public List<WeaponDefData> Weapons;

        public List<WeaponDefData> Data
        {
            get
            {
                return Weapons;
            }
            set
            {
                Weapons = value;
            }
        }
    }
}
