/*
 * Plain serializable record of one unit's definition and carried-over state. UnitFactory turns it
 * into a Unit, converting Element and Profession and truncating X. Unit.Damage reads Level,
 * StarCoef, Stars and AdvanceCoef for armor reduction. Unit.OnFightEnded writes Hp, Energy,
 * DamageDealt and HealingDealt back so a unit can continue into the next fight. Reset restores the
 * per-run values, and Copy duplicates the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.FightCore
{
    [Serializable]
    public class UnitData
    {
        /// <summary>
        /// Readonly and set only through the constructor, so Copy passes it on and the copy keeps
        /// the same Id.
        /// </summary>
        public readonly int Id;

        public string DefId;
        public int SquadPositionIndex;
        public int Level;
        public double StarCoef;
        public int Stars;
        public double AdvanceCoef;
        
        /// <summary>
        /// Starts at -100, the same value Reset restores.
        /// </summary>
        public double Energy = -100;
        public double Hp;
        public double Dps;
        public double HpMax;
        public double Armor;
        public double CritChance;
        public double CritCoef;
        /// <summary>
        /// Converted to ElementType and ProfessionType by FightUtils.ToEnum in UnitFactory.
        /// </summary>
        public string Element;
        public string Profession;

        public double CCResist;
        public double HitChance;
        public double DodgeChance;

        // movement
        public double MoveSpeed;
        public double BasicAttackProjectileSpeed;
        public double SpecialAttackProjectileSpeed;
        public double EnergyPerBasicAttack;
        public long GettingHitEnergyGain;
        public double Range;
        public double AttackSpeed;

        // boss stuff
        public bool IsBoss;
        
        /// <summary>
        /// Filled from the unit's TotalDamageDone and TotalHealingDone stats when a fight ends;
        /// Reset zeroes them.
        /// </summary>
        public double DamageDealt;
        public double HealingDealt;

        public readonly List<SkillData> Skills = new List<SkillData>();
        public readonly List<ItemData> Items = new List<ItemData>();

        public int Team;
        /// <summary>
        /// Starts as Fight.NO_LINE_SET until a line is assigned.
        /// </summary>
        public int Line = Fight.NO_LINE_SET;
        /// <summary>
        /// Stored as a double, but UnitFactory casts it to int for the mover, so 12.7 becomes 12.
        /// </summary>
        public double X;
        public bool IsLookingLeft;
        public string Sprite;


        public UnitData(int id)
        {
            Id = id;
        }


        public override string ToString()
        {
            // Only skills are listed at the end; Items and Sprite are not part of the text.
            var msg = string.Format(
                "[UnitData Id:{0}, DefId:{1}, SquadPositionIndex:{2}, X:{3}, Team:{4}, Line:{5}, IsLookingLeft:{6}, Level:{7}, StarCoef:{8}, " +
                "Stars:{9}, AdvanceCoef:{10}, Hp:{11}/{12}, Energy:{13}, Dps:{14}, Armor:{15}, CritChance:{16}, ",
                Id, DefId, SquadPositionIndex, X, Team, Line, IsLookingLeft, Level, StarCoef, Stars, AdvanceCoef, Hp, HpMax, Energy, Dps, Armor, CritChance);
            
            msg += string.Format(
                "CritCoef:{0}, Element:{1}, Profession:{2}, CCResist:{3}, HitChance:{4}, DodgeChance:{5}, ",
                CritCoef, Element, Profession, CCResist, HitChance, DodgeChance);
            
            msg += string.Format(
                "MoveSpeed:{0}, BasicAttackProjectileSpeed:{1}, SpecialAttackProjectileSpeed:{2}, ", 
                MoveSpeed, BasicAttackProjectileSpeed, SpecialAttackProjectileSpeed);

            msg += string.Format(
                "EnergyPerBasicAttack:{0}, GettingHitEnergyGain:{1}, Range:{2}, AttackSpeed:{3}, ", 
                EnergyPerBasicAttack, GettingHitEnergyGain, Range, AttackSpeed);
            
            msg += string.Format(
                "IsBoss:{0}, Skills: ", IsBoss);

            msg += ParseUtils.GetCommaStringFromEnumList(Skills);

            return msg;
        }


        /// <summary>
        /// A new UnitData with the same values, so one definition can join several fights; the
        /// skill and item lists are new lists holding the same entries.
        /// </summary>
        public UnitData Copy()
        {
            var copy = new UnitData(Id)
            {
                DefId = DefId,
                SquadPositionIndex = SquadPositionIndex,
                Level = Level,
                StarCoef = StarCoef,
                Stars = Stars,
                AdvanceCoef = AdvanceCoef,
                Energy = Energy,
                Hp = Hp,
                Dps = Dps,
                HpMax = HpMax,
                Armor = Armor,
                CritChance = CritChance,
                CritCoef = CritCoef,
                Element = Element,
                Profession = Profession,
                CCResist = CCResist,
                HitChance = HitChance,
                DodgeChance = DodgeChance,
                MoveSpeed = MoveSpeed,
                BasicAttackProjectileSpeed = BasicAttackProjectileSpeed,
                SpecialAttackProjectileSpeed = SpecialAttackProjectileSpeed,
                EnergyPerBasicAttack = EnergyPerBasicAttack,
                GettingHitEnergyGain = GettingHitEnergyGain,
                Range = Range,
                AttackSpeed = AttackSpeed,
                IsBoss = IsBoss,
                DamageDealt = DamageDealt,
                HealingDealt = HealingDealt,
                Team = Team,
                Line = Line,
                X = X,
                IsLookingLeft = IsLookingLeft,
                Sprite = Sprite
            };
            // The lists are readonly, so they cannot be set in the initializer; the copy's own
            // lists are filled here instead.
            copy.Skills.AddRange(Skills);
            copy.Items.AddRange(Items);
            return copy;
        }


        /// <summary>
        /// Restores hp to HpMax and energy to -100, and clears the dealt totals; position, team,
        /// skills and items stay as they are.
        /// </summary>
        public void Reset()
        {
            Hp = HpMax;
            Energy = -100;
            DamageDealt = 0;
            HealingDealt = 0;
        }
    }
}
