/*
 * Runs fights between units from FightSetup and checks their outcome: the same result from the
 * same seed, the time cap, units without an element or without a basic attack, and the effect of
 * each test buff and trigger. Several tests hook Fight.Events before calling Calculate, to count
 * damage or dodges as they happen. Others step Fight.Update by hand in fight_delta_time steps and
 * look at state partway through. The assertions read IsWon as the win of team 0, the first team
 * passed to NewFightData, and index units left team first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DalleMex.FightCore;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.FightCore
{
    public class FightTests
    {
        /// <summary>
        /// Two units 600 apart, the second one further out: at x -3000 they stand at -3000 and
        /// -3600, at 3000 at 3000 and 3600. Hit 0.8, dodge 0.1 and crit 0.3 mean rolls matter, so
        /// the seed decides the fight.
        /// </summary>
        private static List<UnitData> Team(string element, int x)
        {
            return new List<UnitData>
            {
                FightSetup.Unit(element, x, 0.8, 0.1, 0.3),
                FightSetup.Unit(element, x + (x < 0 ? -600 : 600), 0.8, 0.1, 0.3)
            };
        }

        [Fact]
        public void TheSameSeedGivesTheSameFight()
        {
            // Two separate FightData objects with the same seed 1234 and the same teams.
            var first = FightSetup.Run(FightSetup.NewFightData(1234, Team("Fire", -3000), Team("Water", 3000)));
            var second = FightSetup.Run(FightSetup.NewFightData(1234, Team("Fire", -3000), Team("Water", 3000)));

            Assert.True(first.IsFinished);
            Assert.False(first.CalculateFailed);
            Assert.Equal(first.IsWon, second.IsWon);
            Assert.Equal(first.Duration, second.Duration);
            Assert.Equal(first.UpdateCount, second.UpdateCount);
            // Every unit's Hp after the fight must match in order, so the whole sequence of rolls
            // was replayed.
            Assert.Equal(first.UnitsAfterFight.Select(u => u.Stats.Hp), second.UnitsAfterFight.Select(u => u.Stats.Hp));
            // One side was beaten before the time cap.
            Assert.True(first.Duration < first.TimeLeftTotalMiliSec);
            Assert.Contains(first.UnitsAfterFight, u => u.Stats.Hp <= 0);
        }

        [Fact]
        public void TheTimeCapEndsAFightNoOneCanWinAsALoss()
        {
            // Both sides are immune, so no one ever falls.
            var fightData = FightSetup.Run(FightSetup.NewFightData(7,
                new[] { FightSetup.SureUnit("Fire", -3000, "ImmuneAura") },
                new[] { FightSetup.SureUnit("Water", 3000, "ImmuneAura") }));

            Assert.True(fightData.IsFinished);
            Assert.False(fightData.IsWon);
            Assert.False(fightData.CalculateFailed);
            // The clock ends at zero, and Duration lies within one 50 step past the total, because
            // the fight stops on the update that crosses it.
            Assert.Equal(0, fightData.TimeLeftMiliSec);
            Assert.InRange(fightData.Duration, fightData.TimeLeftTotalMiliSec, fightData.TimeLeftTotalMiliSec + Constants.Instance.fight_delta_time);
            Assert.All(fightData.UnitsAfterFight, u => Assert.Equal(u.Stats.HpMax, u.Stats.Hp));
        }

        [Fact]
        public void AUnitWithoutAnElementHitsAndIsHit()
        {
            var fightData = FightSetup.Run(FightSetup.NewFightData(7,
                new[] { FightSetup.SureUnit("Fire", -3000) },
                new[] { FightSetup.SureUnit("None", 3000) }));

            Assert.True(fightData.IsFinished);
            Assert.False(fightData.CalculateFailed);
            Assert.All(fightData.UnitsAfterFight, u => Assert.True(u.Stats.Hp < u.Stats.HpMax));
        }

        [Fact]
        public void AUnitWithASpecialButNoBasicAttackCastsItsSpecial()
        {
            var caster = FightSetup.SureUnit("Fire", -3000, "Smash");
            // Only the special is left, as for a weapon without a basic attack.
            caster.Skills.RemoveAt(0);
            var fightData = FightSetup.Run(FightSetup.NewFightData(15, new[] { caster }, new[] { FightSetup.SureUnit("Fire", 3000) }));

            Assert.False(fightData.CalculateFailed);
            Assert.True(fightData.UnitsAfterFight[1].Stats.Hp < 1000);
        }

        /// <summary>
        /// The bonus part of each of the holder's hits, recorded as the hits land.
        /// </summary>
        private static (List<double> Bonuses, FightData FightData) BonusDamageDealtByFirstUnit(params string[] skillIds)
        {
            // The enemy is a plain sure unit with no extra skills; seed 3 is fixed so both calls
            // play out alike.
            var fightData = FightSetup.NewFightData(3, new[] { FightSetup.SureUnit("Fire", -3000, skillIds) }, new[] { FightSetup.SureUnit("Fire", 3000) });
            var fight = new Fight(fightData);
            var bonuses = new List<double>();
            // Only damage whose caster is on team 0, the holder of the optional skills, is
            // recorded.
            fight.Events.UnitReceivedDamage.Add((unit, projectile, skill, result) =>
            {
                if (result.Caster.Team == 0)
                {
                    bonuses.Add(result.BonusDamage);
                }
            });
            fight.Calculate(Constants.Instance.fight_delta_time);
            return (bonuses, fightData);
        }

        [Fact]
        public void BonusDamageAddsAShareOfTheTargetsMaxHpToEachHit()
        {
            var plain = BonusDamageDealtByFirstUnit();
            var buffed = BonusDamageDealtByFirstUnit("BonusDamageAura");

            Assert.All(plain.Bonuses, bonus => Assert.Equal(0, bonus));
            // 5% of 1000 MaxHp.
            Assert.NotEmpty(buffed.Bonuses);
            // Compared to six decimal places.
            Assert.All(buffed.Bonuses, bonus => Assert.Equal(50, bonus, 6));
            // Each buffed hit carries 50 extra, so the enemy falls after fewer hits.
            Assert.True(buffed.Bonuses.Count < plain.Bonuses.Count);
            Assert.True(buffed.FightData.IsWon);
        }

        [Fact]
        public void SkillValuesReadTheSameOnADeviceWithCommaDecimals()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The same check under de-DE: the aura's value string "0.05" must still give 50.
                Assert.All(BonusDamageDealtByFirstUnit("BonusDamageAura").Bonuses, bonus => Assert.Equal(50, bonus, 6));
                // A hand-built SkillDefData with one parameter pair, v1 "1.5".
                var smash = new SkillDefData { id = "Smash", code = "DamageBasedOnStat", p1 = "ValueCoef", v1 = "1.5" };
                Assert.Equal(1.5f, ((DamageBasedOnStatSkillData) SkillDefParser.CreateSkillDataFromSkillDefData(smash)).ValueCoef);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        private static (int Dodges, Fight Fight) DodgesOfSecondUnit(params string[] skillIds)
        {
            // Here the optional skills go to the right-hand unit, the one being attacked.
            var fightData = FightSetup.NewFightData(5, new[] { FightSetup.SureUnit("Fire", -3000) }, new[] { FightSetup.SureUnit("Fire", 3000, skillIds) });
            var fight = new Fight(fightData);
            int dodges = 0;
            // Every dodge in the fight is counted; both units have dodge chance 0, so any dodge
            // must come from the buff.
            fight.Events.UnitDodged.Add((unit, projectile, skill) => dodges++);
            fight.Calculate(Constants.Instance.fight_delta_time);
            return (dodges, fight);
        }

        [Fact]
        public void GuaranteedDodgeDodgesTheNextHitOnceThenLeaves()
        {
            var plain = DodgesOfSecondUnit();
            var buffed = DodgesOfSecondUnit("DodgeAura");

            Assert.Equal(0, plain.Dodges);
            Assert.Equal(1, buffed.Dodges);
            // After its one dodge the buff is no longer on the unit.
            Assert.False(buffed.Fight.FightData.UnitsAfterFight[1].BuffManager.HasBuff<GuaranteedDodgeOnce>());
        }

        [Fact]
        public void ImmuneTakesNoDamageAndWins()
        {
            // The same seed 9 is used for both fights, so the only difference is the aura.
            var plain = FightSetup.Run(FightSetup.NewFightData(9, new[] { FightSetup.SureUnit("Fire", -3000) }, new[] { FightSetup.SureUnit("Fire", 3000) }));
            var immune = FightSetup.Run(FightSetup.NewFightData(9, new[] { FightSetup.SureUnit("Fire", -3000) }, new[] { FightSetup.SureUnit("Fire", 3000, "ImmuneAura") }));

            Assert.True(plain.UnitsAfterFight[1].Stats.Hp < 1000);
            Assert.Equal(1000, immune.UnitsAfterFight[1].Stats.Hp);
            Assert.True(immune.UnitsAfterFight[0].Stats.Hp <= 0);
            // Team 0 is the side that fell, so the fight counts as lost.
            Assert.False(immune.IsWon);
        }

        [Fact]
        public void CleanseRemovesTheFearThatKeptTheUnitFromAttacking()
        {
            // The fights are only constructed here; the Status checks below show the auras already
            // apply before Calculate.
            var feared = new Fight(FightSetup.NewFightData(11, new[] { FightSetup.SureUnit("Fire", -3000) }, new[] { FightSetup.SureUnit("Fire", 3000, "FearAura") }));
            var cleansed = new Fight(FightSetup.NewFightData(11, new[] { FightSetup.SureUnit("Fire", -3000, "CleanseAtStart") }, new[] { FightSetup.SureUnit("Fire", 3000, "FearAura") }));

            Assert.True(feared.Units[0].Status.IsFeared);
            // The Start trigger of CleanseAtStart has already removed the fear once the Fight
            // exists.
            Assert.False(cleansed.Units[0].Status.IsFeared);

            feared.Calculate(Constants.Instance.fight_delta_time);
            cleansed.Calculate(Constants.Instance.fight_delta_time);

            // The feared left unit never damages its enemy during the whole fight.
            Assert.Equal(1000, feared.FightData.UnitsAfterFight[1].Stats.Hp);
            Assert.True(cleansed.FightData.UnitsAfterFight[1].Stats.Hp < 1000);
        }

        [Fact]
        public void ATriggeredAoEFiresOnEachHitOnceItsDelayIsOver()
        {
            var fight = new Fight(FightSetup.NewFightData(17, new[] { FightSetup.SureUnit("Fire", -3000, "Shockwave") }, new[] { FightSetup.SureUnit("Fire", 3000) }));
            int shockwaves = 0;
            // Only damage whose skill is the triggered AoE counts as a shockwave.
            fight.Events.UnitReceivedDamage.Add((unit, projectile, skill, result) => shockwaves += skill is TriggerAoEDamageBasedOnStatSkill ? 1 : 0);
            fight.Calculate(Constants.Instance.fight_delta_time);

            // Hits of 100 and blasts of 50 against 1000 Hp: the blast follows every other hit.
            Assert.False(fight.FightData.CalculateFailed);
            Assert.True(fight.FightData.IsWon);
            Assert.Equal(4, shockwaves);
        }

        [Fact]
        public void AnAttackStillInItsActionTimeLandsOnItsOwnTargetWhenTheNextOneStarts()
        {
            var fight = new Fight(FightSetup.NewFightData(19, new[] { FightSetup.SureUnit("Fire", -3000) },
                new[] { FightSetup.SureUnit("Fire", 3000), FightSetup.SureUnit("Fire", 3600) }));
            var hits = new List<Unit>();
            fight.Events.UnitReceivedDamage.Add((unit, projectile, skill, result) =>
            {
                if (result.Caster == fight.Units[0])
                {
                    hits.Add(unit);
                }
            });
            var basicAttack = fight.Units[0].SkillManager.GetSkill<BasicAttackSkill>();

            // The second Use starts while the first attack is still within Claw's ActionTime of
            // 200.
            basicAttack.Use(fight.Units[1]);
            basicAttack.Use(fight.Units[2]);
            // 600 / 50 = 12 updates, covering 600 of fight time.
            for (int i = 0; i < 600 / Constants.Instance.fight_delta_time; i++)
            {
                fight.Update(Constants.Instance.fight_delta_time);
            }

            // Each attack lands on the unit it was started against, in order: first Units[1], then
            // Units[2].
            Assert.Equal(new[] { fight.Units[1], fight.Units[2] }, hits);
        }

        private static (int Start, int After) EnemyXOverOneSecond(params string[] skillIds)
        {
            var fight = new Fight(FightSetup.NewFightData(13, new[] { FightSetup.SureUnit("Fire", -3000, skillIds) }, new[] { FightSetup.SureUnit("Fire", 3000) }));
            var enemy = fight.Units[1];
            // The enemy is the right-hand unit; its X is read before any update.
            int start = enemy.Mover.X;
            for (int i = 0; i < 1000 / Constants.Instance.fight_delta_time; i++)
            {
                fight.Update(Constants.Instance.fight_delta_time);
            }
            return (start, enemy.Mover.X);
        }

        [Fact]
        public void PushbackDrivesTheEnemyAwayFromTheCaster()
        {
            var plain = EnemyXOverOneSecond();
            var pushed = EnemyXOverOneSecond("PushbackAura");

            // Without pushback the enemy walks left toward the caster, so its X never grows.
            Assert.True(plain.After <= plain.Start);
            // 6000 units a second away from the caster, on the right, less its own walk.
            Assert.True(pushed.After > pushed.Start + 4000);
        }
    }
}
