/*
 * Builds fight inputs the way the game does, except for the units, for the fight tests. A lazily
 * built DefinitionsModel is loaded from fixed Constants, Elements, Buffs and Skills sheets. Unit
 * turns skill ids from that model into SkillData through SkillDefParser. NewFightData copies
 * constants, one BuffData per buff row and the element bonus string into a FightData. Run
 * calculates that FightData in place with the Constants fight step.
 */
using System.Collections.Generic;
using System.Text;
using DalleMex.CatsApplication;
using DalleMex.FightCore;
using DalleMex.Game;

namespace DalleMex.Tests.FightCore
{
    /// <summary>
    /// Fights built as FightUtils.CalculateFight builds them: definitions through DefinitionStorage,
    /// skills through SkillDefParser, buff data from the Buffs sheet, constants and element bonuses
    /// from their sheets. Only the units are written by hand, in place of HeroData2UnitData.
    /// </summary>
    internal static class FightSetup
    {
        /// <summary>
        /// Shared by every test in the process: built on the first read and reused afterwards.
        /// </summary>
        private static DefinitionsModel _definitions;

        public static DefinitionsModel Definitions
        {
            get
            {
                // On first access every sheet from Sheets() is loaded into a new storage and
                // parsed once; later reads return the same model.
                if (_definitions == null)
                {
                    var definitionStorage = new DefinitionStorage();
                    _definitions = new DefinitionsModel(definitionStorage, new DefinitionStorage());
                    foreach (var (sheet, json) in Sheets())
                    {
                        definitionStorage.LoadFromJson(sheet, json);
                    }
                    definitionStorage.Parse();
                }
                return _definitions;
            }
        }

        /// <summary>
        /// Yields (sheet id, JSON) pairs, each JSON holding one array keyed by that sheet id.
        /// </summary>
        private static IEnumerable<(string, string)> Sheets()
        {
            // fight_delta_time 50 is the step every test passes to Calculate and Update, so the
            // hand-driven loops of 600 / 50 = 12 and 1000 / 50 = 20 updates cover 600 and 1000 of
            // fight time.
            yield return ("Constants", "{\"Constants\":[{\"id\":\"constants\",\"def_id\":1,\"fight_delta_time\":50,"
                + "\"fight_end_last_skill_delay\":1,\"fight_wave_hp_regen\":0,\"start_basic_attack\":0.5,"
                + "\"getting_hit_energy_gain\":10,\"starting_energy\":0,\"star_coef\":1}]}");
            // Only Fire and Water have rows; a unit whose element is "None" has no row at all, the
            // case AUnitWithoutAnElementHitsAndIsHit covers.
            yield return ("Elements", "{\"Elements\":["
                + "{\"id\":\"Fire\",\"def_id\":1,\"bonus_dmg_water\":-0.2,\"bonus_dmg_metal\":0.2},"
                + "{\"id\":\"Water\",\"def_id\":2,\"bonus_dmg_fire\":0.2,\"bonus_dmg_sun\":-0.2}]}");
            // Fear is the only buff marked CC and the only one with an empty code; Fear and
            // Pushback are the two marked not positive.
            yield return ("Buffs", "{\"Buffs\":["
                + Buff("BonusDamageFromTargetMaxHp", 1, "Buff", "BonusDamageFromTargetMaxHp", false, true) + ","
                + Buff("GuaranteedDodgeOnce", 2, "Buff", "GuaranteedDodgeOnce", false, true) + ","
                + Buff("Immune", 3, "Buff", "Immune", false, true) + ","
                + Buff("Fear", 4, "Fear", "", true, false) + ","
                + Buff("CleanseOneNegative", 5, "Buff", "CleanseOneNegative", false, true) + ","
                + Buff("Pushback", 6, "Buff", "Pushback", false, false) + "]}");
            // Claw is the basic attack that Unit gives every unit; each Aura row wraps one buff,
            // and CleanseAtStart, Smash and Shockwave spell out their own parameter pairs.
            yield return ("Skills", "{\"Skills\":["
                + Skill("Claw", 1, "BasicAttack", "ActionTime", "200", "FinishTime", "300", "Targeting", "Nearest", "Target", "Enemy") + ","
                + Aura("BonusDamageAura", 2, "BonusDamageFromTargetMaxHp", "0.05", "-1", "Self") + ","
                + Aura("DodgeAura", 3, "GuaranteedDodgeOnce", "0", "-1", "Self") + ","
                + Aura("ImmuneAura", 4, "Immune", "0", "-1", "Self") + ","
                + Aura("FearAura", 5, "Fear", "0", "-1", "Enemy") + ","
                + Aura("PushbackAura", 6, "Pushback", "6000", "1000", "Enemy") + ","
                + Skill("CleanseAtStart", 7, "TriggerBuff", "Trigger", "Start", "TriggerSkillType", "Any", "TriggerLimit", "1",
                    "TriggerValue", "0", "TriggerDelay", "0", "TriggerTarget", "Self", "TriggerSource", "Self",
                    "TriggerTargetStatus", "None", "TriggerSourceStatus", "None", "BuffDistribution", "All",
                    "BuffId", "CleanseOneNegative", "BuffValue", "0", "BuffDuration", "0", "Additive", "true",
                    "BuffValueIsPercentage", "false", "Chance", "1", "BuffTarget", "Self", "BuffTargetModifier", "All",
                    "BuffTargeting", "None", "TickRate", "0", "BuffValueSource", "BuffValue", "BuffValueStat", "None",
                    "BuffStatSource", "Caster") + ","
                + Skill("Smash", 8, "DamageBasedOnStat", "EnergyCost", "10", "ActionTime", "300", "FinishTime", "500",
                    "Target", "Enemy", "Targeting", "Nearest", "StatForValue", "Dps", "ValueCoef", "2") + ","
                + Skill("Shockwave", 9, "TriggerAoEDamageBasedOnStat", "Trigger", "DamageDealt", "TriggerSkillType", "Basic",
                    "TriggerLimit", "-1", "TriggerValue", "0", "TriggerDelay", "1500", "TriggerTarget", "Enemy", "TriggerSource", "Self",
                    "TriggerTargetStatus", "None", "TriggerSourceStatus", "None", "NumberOfLines", "1", "AoERange", "3000",
                    "AoECenter", "OnTarget", "StatForValue", "Dps", "ValueCoef", "0.5") + "]}");
            // These sheets are empty arrays.
            yield return ("Heroes", "{\"Heroes\":[]}");
            yield return ("Weapons", "{\"Weapons\":[]}");
            yield return ("FightPositions", "{\"FightPositions\":[]}");
        }

        /// <summary>
        /// In every buff row stat is an empty string, and each buff is dispellable, uses the
        /// Override stack type and has a stack limit of 1.
        /// </summary>
        private static string Buff(string id, int defId, string type, string code, bool isCC, bool isPositive)
        {
            return "{\"id\":\"" + id + "\",\"def_id\":" + defId + ",\"type\":\"" + type + "\",\"stat\":\"\",\"code\":\"" + code
                + "\",\"is_cc\":" + (isCC ? "true" : "false") + ",\"is_positive\":" + (isPositive ? "true" : "false")
                + ",\"dispellable\":true,\"stack_type\":\"Override\",\"stack_limit\":1}";
        }

        /// <summary>
        /// A leader aura: its one buff lands on the target side when the skill joins its unit.
        /// </summary>
        private static string Aura(string id, int defId, string buffId, string value, string duration, string target)
        {
            // The buff target is the only target-related value that varies: "Self" puts the buff
            // on the holder's side, "Enemy" on the opposing one. Value and duration stay strings,
            // for example "0.05" and "-1".
            return Skill(id, defId, "LeaderAuraBuffForElement", "BuffDistribution", "All", "BuffId", buffId, "BuffValue", value,
                "BuffDuration", duration, "Additive", "true", "BuffValueIsPercentage", "false", "Chance", "1",
                "BuffTarget", target, "BuffTargetModifier", "All", "BuffTargeting", "None", "TickRate", "0",
                "BuffValueSource", "BuffValue", "BuffValueStat", "None", "BuffStatSource", "Caster");
        }

        /// <summary>
        /// Pairs the parameters into numbered fields: ("ActionTime", "200", "FinishTime", "300")
        /// becomes p1 "ActionTime", v1 "200", p2 "FinishTime", v2 "300". Every value, numbers
        /// included, is written as a JSON string. Because of the integer division, an odd last
        /// parameter is dropped.
        /// </summary>
        private static string Skill(string id, int defId, string code, params string[] parameters)
        {
            var row = new StringBuilder("{\"id\":\"" + id + "\",\"def_id\":" + defId + ",\"code\":\"" + code + "\"");
            for (int i = 0; i < parameters.Length / 2; i++)
            {
                row.Append(",\"p" + (i + 1) + "\":\"" + parameters[2 * i] + "\",\"v" + (i + 1) + "\":\"" + parameters[2 * i + 1] + "\"");
            }
            return row.Append('}').ToString();
        }

        /// <summary>
        /// Every unit gets the same base stats: 1000 Hp, 100 Dps, range 1000 and move speed 3000,
        /// with position x. DefId joins element and x, so ("Fire", -3000) gives "Fire-3000". Claw
        /// is always added first, so Skills[0] is the basic attack and the given skill ids follow
        /// in order.
        /// </summary>
        public static UnitData Unit(string element, int x, double hitChance, double dodgeChance, double critChance, params string[] skillIds)
        {
            var unitData = new UnitData(0)
            {
                DefId = element + x,
                Element = element,
                Profession = "Warrior",
                Level = 1,
                StarCoef = 1,
                Stars = 1,
                AdvanceCoef = 1,
                Hp = 1000,
                HpMax = 1000,
                Dps = 100,
                MoveSpeed = 3000,
                Range = 1000,
                AttackSpeed = 1000,
                HitChance = hitChance,
                DodgeChance = dodgeChance,
                CritChance = critChance,
                CritCoef = 1.5,
                BasicAttackProjectileSpeed = 20000,
                X = x
            };
            unitData.Skills.Add(SkillDefParser.CreateSkillDataFromSkillDefData(Definitions.SkillsDefModel.GetDefinition("Claw", false)));
            foreach (var skillId in skillIds)
            {
                unitData.Skills.Add(SkillDefParser.CreateSkillDataFromSkillDefData(Definitions.SkillsDefModel.GetDefinition(skillId, false)));
            }
            return unitData;
        }

        /// <summary>
        /// A sure-hitting unit with no dodge or crit, so a buff's effect is not hidden by rolls.
        /// </summary>
        public static UnitData SureUnit(string element, int x, params string[] skillIds)
        {
            // Hit chance 1, dodge chance 0 and crit chance 0.
            return Unit(element, x, 1, 0, 0, skillIds);
        }

        /// <summary>
        /// The seed feeds both Seed and the fight Id. left becomes Team0 and right becomes Team1.
        /// </summary>
        public static FightData NewFightData(int seed, IEnumerable<UnitData> left, IEnumerable<UnitData> right)
        {
            var fightData = new FightData
            {
                GettingHitEnergyGain = Constants.Instance.getting_hit_energy_gain,
                StartingEnergy = Constants.Instance.starting_energy,
                FightEndLastSkillDelay = Constants.Instance.fight_end_last_skill_delay,
                Id = "test " + seed,
                Seed = seed
            };
            // One BuffData per row of the Buffs sheet, field for field.
            foreach (var buffDef in Definitions.BuffsDefModel.GetDefinitions())
            {
                fightData.BuffDatas.Add(new BuffData
                {
                    Id = buffDef.id,
                    IsDispellable = buffDef.dispellable,
                    IsPositive = buffDef.is_positive,
                    StackLimit = buffDef.stack_limit,
                    StackType = buffDef.stack_type,
                    Stat = buffDef.stat,
                    Type = buffDef.type,
                    Code = buffDef.code,
                    Tags = buffDef.Tags,
                    IsCC = buffDef.is_cc
                });
            }
            // The element bonuses are handed over as the single string the element model builds.
            fightData.ElementBonuses = Definitions.ElementDefModel.GetElementBonusesString();
            fightData.Team0.AddRange(left);
            fightData.Team1.AddRange(right);
            return fightData;
        }

        public static FightData Run(FightData fightData)
        {
            // Calculate fills in the given FightData, which is returned so the call can wrap
            // NewFightData directly.
            new Fight(fightData).Calculate(Constants.Instance.fight_delta_time);
            return fightData;
        }
    }
}
