/*
 * A hero definition row as loaded from data, plus values derived from it. Parse(DefinitionsModel)
 * turns comma strings into tag and loop sets and scales raw stat scores against a shared maximum.
 * It also resolves skill, leader-aura and weapon ids through other definition models and flags
 * bosses. The derived properties stay unset until that overload runs; the parameterless Parse does
 * nothing.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.FightCore;

namespace DalleMex.Game
{
    [Serializable]
    public class HeroDefData : Definition, IDefItem
    {
        public string id;
        public int def_id;
        /// <summary>
        /// Defaulting to empty instead of null means the Split calls in Parse never receive null
        /// when no value is assigned.
        /// </summary>
        public string name = string.Empty;
        public string loop = string.Empty;
        public string tag = string.Empty;
        public string profession = string.Empty;
        public string element = string.Empty;
        public string skills = string.Empty;
        public string leader_aura = string.Empty;
        public double range;
        public double attack_speed;
        public float critical_coef;
        public float critical_chance;
        public float dps_coef;
        public float hp_coef;
        public long movement_speed;
        public string movement_speed_text = string.Empty;
        public string icon = string.Empty;
        public string sprite = string.Empty;
        public int stars;
        public int tier;
        public string weapon_id = string.Empty;
        public string animation = string.Empty;
        public float armor_coef;
        public float magic_resist_coef;
        public float cc_resist;
        public float dodge_chance;
        public float hit_chance;
        public float scale;
        public int fragments_to_summon;
        public long dps_score;
        public long hp_score;
        public long armor_score;

        /// <summary>
        /// Filled by Parse(DefinitionsModel); null before it runs.
        /// </summary>
        public List<SkillDefData> Skills { get; private set; }
        public List<SkillDefData> LeaderSkills { get; private set; }
        public HashSet<string> Tags { get; private set; }
        public HashSet<string> Loops { get; private set; }
        public float DpsScore { get; private set; }
        public float HpScore { get; private set; }
        public float ArmorScore { get; private set; }
        public WeaponDefData WeaponDefinition { get; private set; }
        public ProfessionType ProfessionType { get; private set; }
        public bool IsBoss { get; private set; }
        public string Id => id;
        public int DefId => def_id;

        public void Parse() { }

        public void Parse(DefinitionsModel definitionsModel)
        {
            ProfessionType = profession.ToEnum<ProfessionType>();
            Tags = ParseUtils.GetHashSetFromCommaString(tag);
            Loops = ParseUtils.GetHashSetFromCommaString(loop);

            // Scores become fractions of the constant max_stat_score: dps_score 450 with a maximum
            // of 900 gives DpsScore 0.5.
            long maxStatScore = definitionsModel.ConstantDefModel.Constants.max_stat_score;
            DpsScore = (float) dps_score / maxStatScore;
            HpScore = (float) hp_score / maxStatScore;
            ArmorScore = (float) armor_score / maxStatScore;

            Skills = new List<SkillDefData>();
            // Entries are not trimmed, and empty ones are skipped: "a,,b," resolves a and b, while
            // "a, b" looks up " b".
            var splitList = new List<string>(skills.Split(','));
            foreach (string splitItem in splitList)
            {
                if (string.IsNullOrEmpty(splitItem))
                    continue;
                
                SkillDefData skillDef = definitionsModel.SkillsDefModel.GetDefinition(splitItem, true);
                // Ids that resolve to no skill are dropped, so Skills can be shorter than the
                // comma list.
                if (skillDef != null)
                    Skills.Add(skillDef);
            }
            
            LeaderSkills = new List<SkillDefData>();
            splitList = new List<string>(leader_aura.Split(','));
            foreach (string splitItem in splitList)
            {
                if (string.IsNullOrEmpty(splitItem))
                    continue;
                
                SkillDefData skillDef = definitionsModel.SkillsDefModel.GetDefinition(splitItem, true);
                if (skillDef != null)
                    LeaderSkills.Add(skillDef);
            }
            
            // This check comes after the skills are parsed. An empty weapon_id therefore aborts
            // with Tags and Skills already set but WeaponDefinition and IsBoss not.
            if (string.IsNullOrEmpty(weapon_id))
            {
                throw new Exception($"HeroDefData.Parse Null or empty weapon_id for hero: {id}");
            }
            
            WeaponDefinition = definitionsModel.WeaponsDefModel.GetDefinition(weapon_id, false);
            
            // A tag entry "Boss" marks the hero as a boss.
            IsBoss = Tags.Contains("Boss");
        }
    }
}
