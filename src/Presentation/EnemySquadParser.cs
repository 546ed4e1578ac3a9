/*
 * Builds an enemy FightSquad from a squad definition. Each non-empty slot is matched against hero
 * definitions by id, boss tag, Campaign loop, element, profession or tag, and one match is picked
 * at random. A hero is then created for that slot with a fresh instance id and the campaign's
 * enemy level. The campaign definition's total hp, dps and armor, scaled by squadStatCoef, are
 * shared out among the created units by per-profession stat weights, with slot weights also
 * shaping hp and dps. Hero names are cached on first use and a scratch list is reused, both held
 * as static state.
 */
using System;
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using Shared.Utils;
using UnityEngine;

namespace DalleMex.Presentation
{
    public static class EnemySquadParser
    {
        /// <summary>
        /// Each created enemy takes the next value and increments it; the counter is static and
        /// never reset here, so ids keep rising across squads.
        /// </summary>
        private static int HERO_INSTANCE_ID = 1000000;
        private static readonly HashSet<string> Professions = new HashSet<string>
        {
            "Warrior", "Mage", "Support", "Ranger"
        };

        private static readonly HashSet<string> Elements = new HashSet<string>
        {
            "Fire", "Water", "Metal", "Sun", "Moon"
        };

        /// <summary>
        /// Filled once by InitHeroNames and kept for all later calls.
        /// </summary>
        private static readonly HashSet<string> HeroNames = new HashSet<string>();
        /// <summary>
        /// Shared scratch list, cleared at the start of each FindUnitMatchingArgs call.
        /// </summary>
        private static readonly List<HeroDefData> TempHeroDefDataList = new List<HeroDefData>();

        public static FightSquad CreateSquad(EnemyDefData campaignDefData, string squadId, DefinitionsModel definitionsModel, IHeroModel heroModel, float squadStatCoef)
        {
            InitHeroNames(definitionsModel.HeroDefModel);

            FightSquad squad = new FightSquad();

            SquadDefData squadDefData = definitionsModel.SquadsDefModel.GetDefinition(squadId, false);
            // Slot weights are summed over all slots, including empty slots and slots whose hero
            // is not found; Weights needs at least as many entries as Slots.
            int totalWeight = 0;
            for (int slotIndex = 0; slotIndex < squadDefData.Slots.Count; slotIndex++)
            {
                int weight = squadDefData.Weights[slotIndex];
                totalWeight += weight;
            }

            //create squad
            for (int slotIndex = 0; slotIndex < squadDefData.Slots.Count; slotIndex++)
            {
                HashSet<string> slotArgs = squadDefData.Slots[slotIndex];
                // Empty slots get no unit, so HeroDatas and UnitDatas can hold fewer entries than
                // there are slots.
                if (slotArgs.Count == 0)
                    continue;

                HeroDefData heroDefData = FindUnitMatchingArgs(slotArgs, definitionsModel);
                if (heroDefData == null)
                {
                    Log.Error("CreateSquad: Missing hero definition");
                    continue;
                }

                HeroSessionData heroSessionData = new HeroSessionData();
                heroSessionData.InstId = HERO_INSTANCE_ID++;
                heroSessionData.PlayerId = -1;
                heroSessionData.DefId = heroDefData.def_id;
                heroSessionData.Level = campaignDefData.enemy_level;
                // EvolveLevel counts down from 10 by the hero's stars, e.g. a 3-star hero gets 7.
                heroSessionData.EvolveLevel = 10 - heroDefData.stars;
                IHeroDataReadOnly heroDataReadOnly = heroModel.CreateHeroData(heroDefData, heroSessionData, true);

                // Slot index 2 is the leader slot; if that slot is empty, no unit is marked
                // leader.
                bool isLeader = slotIndex == 2;
                FightCore.UnitData unitData = FightUtils.HeroData2UnitData(heroDataReadOnly, isLeader);
                // Keeping the slot index lets the weight loop below read the slot's weight even
                // though the unit lists skip empty slots.
                unitData.SquadPositionIndex = slotIndex;

                squad.HeroDatas.Add(heroDataReadOnly);
                squad.UnitDatas.Add(unitData);
            }

            //parse weights
            bool forceWeights = false;
            // With all slot weights zero, each created hero counts as weight 1 and the total
            // becomes the hero count.
            if (totalWeight == 0)
            {
                totalWeight = squad.HeroDatas.Count;
                forceWeights = true;
            }

            //apply stats
            var heroCount = squad.HeroDatas.Count;
            // Squad totals for the stage, e.g. 1000 hp with coef 1.5 gives 1500 hp to share out.
            double sumHp = campaignDefData.cummulative_enemy_hp * squadStatCoef;
            double sumRelativeHp = 0f;

            double sumDps = campaignDefData.cummulative_enemy_dps * squadStatCoef;
            double sumRelativeDps = 0f;

            double sumArmor = campaignDefData.cummulative_enemy_armor * squadStatCoef;
            double sumRelativeArmor = 0f;

            // First pass sums each hero's profession stat weights; these sums are the denominators
            // below.
            for (int i = 0; i < heroCount; i++)
            {
                IHeroDataReadOnly heroDataReadonly = squad.HeroDatas[i];
                double hpStatWeight = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "hp");
                double dpsStatWeight = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "dps");
                double armorStatWeight = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "armor");

                sumRelativeHp += hpStatWeight;
                sumRelativeDps += dpsStatWeight;
                sumRelativeArmor += armorStatWeight;
            }

            for (int i = 0; i < heroCount; i++)
            {
                IHeroDataReadOnly heroDataReadonly = squad.HeroDatas[i];
                FightCore.UnitData unitData = squad.UnitDatas[i];

                double squadWeight = squadDefData.Weights[unitData.SquadPositionIndex];
                if (forceWeights)
                {
                    squadWeight = 1.0f;
                }

                double heroWeightHp = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "hp");
                // relative = (inv_weight / weight + hero_weight)/SUMA
                // then multiply by desired value
                // then divide again by 2, because power of the stat is not influenced by this distribution change.
                double valueHp = (sumRelativeHp / totalWeight * squadWeight + heroWeightHp) / (sumRelativeHp * 2.0f);
                double valueAssignedHp = sumHp * valueHp;
                unitData.HpMax = unitData.Hp = valueAssignedHp;

                double heroWeightDps = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "dps");
                double valueDps = (sumRelativeDps / totalWeight * squadWeight + heroWeightDps) / (sumRelativeDps * 2.0f);
                double valueAssignedDps = sumDps * valueDps;
                unitData.Dps = valueAssignedDps;
                // Attack speed comes from the hero's own stat, not from the stage totals.
                unitData.AttackSpeed = heroDataReadonly.GetStatValue(StatName.AtkSpeed);

                double heroWeightArmor = definitionsModel.StatWeightsDefModel.GetWeight(heroDataReadonly.GetProfession(), "armor");
                // Armor ignores slot weights and is split only by profession weight, e.g. weights
                // 1 and 3 give 25% and 75% of sumArmor.
                double valueArmor = (heroWeightArmor / sumRelativeArmor);
                double valueAssignedArmor = sumArmor * valueArmor;
                unitData.Armor = valueAssignedArmor;
            }

            return squad;
        }

        /// <summary>
        /// Collects every matching definition into the shared scratch list and returns one at
        /// random; throws when none match.
        /// </summary>
        private static HeroDefData FindUnitMatchingArgs(HashSet<string> args, DefinitionsModel definitionsModel)
        {
            var heroDefModel = definitionsModel.HeroDefModel;
            List<HeroDefData> list = heroDefModel.GetDefinitions();
            TempHeroDefDataList.Clear();
            foreach (var heroDefData in list)
            {
                if (IsUnitMatching(heroDefData.id, heroDefData.profession, heroDefData.element, heroDefData.Loops, heroDefData.Tags, args))
                {
                    TempHeroDefDataList.Add(heroDefData);
                }
            }

            if (TempHeroDefDataList.Count == 0)
            {
                throw new Exception("Found no enemy that matches args:" + DalleMex.FightCore.ParseUtils.GetStringFromHashSet(args));
            }

            var randomHeorFromEligible = TempHeroDefDataList.Random();
            return randomHeorFromEligible;
        }

        private static bool IsUnitMatching(string id, string profession, string element, HashSet<string> loops, HashSet<string> tags, HashSet<string> args)
        {
            // A single arg equal to a hero id selects that hero directly, before the boss and loop
            // checks.
            if (args.Count == 1 && args.Contains(id))
            {
                return true;
            }

            // Boss status must agree both ways: a Boss arg accepts only Boss-tagged heroes, and
            // without it Boss-tagged heroes are rejected.
            bool wantsBoss = args.Contains("Boss");
            if (wantsBoss && !tags.Contains("Boss"))
            {
                // has to be boss
                return false;
            }

            if (!wantsBoss && tags.Contains("Boss"))
            {
                // must not be boss
                return false;
            }

            // From here on, only heroes in the Campaign loop can match.
            if (!loops.Contains("Campaign"))
            {
                return false;
            }

            // Random accepts any hero that passed the checks above.
            bool wantsRandom = args.Contains("Random");
            if (wantsRandom)
            {
                return true;
            }

            bool result = false;
            // Args are checked in HashSet order: a mismatched element or profession rejects at
            // once, a matching one or a tag of this hero sets result true, and an unknown arg sets
            // it false. Because later args overwrite result, the last of these args reached
            // decides it.
            foreach (string arg in args)
            {
                if (Elements.Contains(arg))
                {
                    if (element != arg)
                        return false;
                    else
                        result = true;
                }
                else if (Professions.Contains(arg))
                {
                    if (profession != arg)
                        return false;
                    else
                        result = true;
                }
                else if (tags.Contains(arg))
                {
                    result = true;
                }
                else if (!HeroNames.Contains(arg))
                {
                    // An arg that is no element, profession, tag of this hero or hero id sets
                    // result false, though a later arg can set it back.
                    result = false;
                }
                else if (HeroNames.Contains(arg))
                {
                    // A hero id mixed with other args matches only that hero and ends the check;
                    // the warning flags this combined use.
                    if (id == arg)
                    {
                        Log.Warning("Direct Id used with other arguments: " + DalleMex.FightCore.ParseUtils.GetStringFromHashSet(args));
                        return true;
                    }
                    else
                        return false;
                }
            }

            return result;
        }

        private static void InitHeroNames(HeroDefModel heroDefModel)
        {
            // Runs only while the cache is empty, so definitions added after the first call are
            // not picked up.
            if (HeroNames.Count == 0)
            {
                List<HeroDefData> definitions = heroDefModel.GetDefinitions();
                foreach (var heroDefData in definitions)
                {
                    HeroNames.Add(heroDefData.id);
                }
            }
        }
    }
}
