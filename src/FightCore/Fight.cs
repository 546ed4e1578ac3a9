/*
 * Simulates a fight between team 0 and team 1 from a FightData. The constructor builds buff and
 * element-bonus tables, adds every unit with its line, attaches skills, runs Init and then fires
 * FightStarted. Calculate repeats Update; each step moves projectiles and then units, and only
 * afterwards removes the projectiles and units queued as dead, so removal happens outside those
 * loops. The fight ends when a team list is empty once the end delay has run out, when the time
 * limit reaches zero, or after ForceEnd, and only the first case can be a win. Several target
 * queries return the shared Temp list or array, which the next such call overwrites.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.FightCore {

    public class Fight {

        /// <summary>
        /// Value of UnitData.Line meaning AddUnit assigns the unit's line round-robin.
        /// </summary>
        public const int NO_LINE_SET = -1;
        
        public readonly FightData FightData;
        public readonly List<Unit> Units = new List<Unit>();
        public readonly Dictionary<UnitData, Unit> UnitDataToUnitMap = new Dictionary<UnitData, Unit>();
        /// <summary>
        /// Living units per team; only keys 0 and 1 are created, so a Team value outside them fails
        /// on lookup.
        /// </summary>
        public readonly Dictionary<int, List<Unit>> Teams = new Dictionary<int, List<Unit>>();
        /// <summary>
        /// Units reported dead during the current step; they are moved to GraveyardUnits after the
        /// unit pass.
        /// </summary>
        public readonly List<Unit> DeadUnits = new List<Unit>();
        public readonly List<Unit> GraveyardUnits = new List<Unit>();
        /// <summary>
        /// Projectiles in flight; hit or ended ones are queued in DeadProjectiles and removed after
        /// the projectile pass.
        /// </summary>
        public readonly List<Projectile> Projectiles = new List<Projectile>();
        public readonly List<Projectile> DeadProjectiles = new List<Projectile>();

        /// <summary>
        /// Scratch storage reused by GetNearestEnemies, GetNearestEnemiesArray and GetFriends;
        /// Temp.Unit is the reference point read by SortUnitsByDistance.
        /// </summary>
        public readonly SharedLists Temp = new SharedLists();
        
        /// <summary>
        /// Overwritten from FightData.Lines in the constructor and bounds the round-robin line
        /// counter.
        /// </summary>
        public readonly int Lines = 3;
        /// <summary>
        /// Next unit Id; AddUnit hands out 0, 1, 2 and so on, Team0 first and then Team1.
        /// </summary>
        public int UnitIdCount;
        public readonly FightEvents Events = new FightEvents();
        public readonly Dictionary<string, BuffData> Buffs = new Dictionary<string, BuffData>();

        /// <summary>
        /// Attacker element to defender element to value, converted from FightData's string-keyed
        /// table.
        /// </summary>
        public readonly Dictionary<ElementType, Dictionary<ElementType, float>> ElementBonuses = new Dictionary<ElementType, Dictionary<ElementType, float>>();

        /// <summary>
        /// Seeded from FightData.Seed.
        /// </summary>
        public readonly IRandom Random;

        public readonly BuffFactory BuffFactory = new BuffFactory();
        public readonly ProjectileFactory ProjectileFactory = new ProjectileFactory();

        private int _nextLine = 0;

        /// <summary>
        /// Read at the end of every Update.
        /// </summary>
        private bool _isForceEnd;

        /// <summary>
        /// Countdown in the same unit as deltaTime; team sizes are only checked once it reaches
        /// zero, and deaths or Special skills restart it.
        /// </summary>
        private double _endTimeLeft;

        public Fight(FightData fightData) 
        {
            Lines = fightData.Lines;
            FightData = fightData;
            Random = new MRandom() {Seed = FightData.Seed};
            _nextLine = 0;

            // Both team lists must exist before AddUnit indexes Teams[unit.Team].
            Teams.Add(0, new List<Unit>());
            Teams.Add(1, new List<Unit>());

            // Remaining time starts from the configured total, so building a Fight resets any
            // TimeLeftMiliSec already in the data.
            FightData.TimeLeftMiliSec = fightData.TimeLeftTotalMiliSec;
            RefreshEndTimeLeft();

            foreach (var buffData in fightData.BuffDatas) {

	            // Null entries and blank ids are skipped; a repeated id is logged and the first
	            // BuffData with that id is kept.
	            if (buffData == null || string.IsNullOrEmpty(buffData.Id)) {
		            continue;
	            }
	            
                if (Buffs.ContainsKey(buffData.Id)) {
                    Log.Error("Error Fight() - An item with the same key has already been added. Key: " + buffData.Id);
                    continue;
                }

                Buffs.Add(buffData.Id, buffData);
            }

            // Converts each attacker and defender name with FightUtils.ToEnum into the enum-keyed
            // table.
            foreach (var atttackerE in FightData.ElementBonuses.Keys) {
                var atttackerElement = FightUtils.ToEnum<ElementType>(atttackerE);
                var bonuses = new Dictionary<ElementType, float>();
                
                ElementBonuses.Add(atttackerElement, bonuses);

                foreach (var defenderE in FightData.ElementBonuses[atttackerE].Keys) {
                    var defenderElement = FightUtils.ToEnum<ElementType>(defenderE);
                    bonuses.Add(defenderElement, FightData.ElementBonuses[atttackerE][defenderE]);
                }
            }

            // Every unit is added before any skills are attached, and all skills are attached
            // before any Init runs, so both steps happen with the full roster already in Units.
            foreach (var item in FightData.Team0) {
                AddUnit(item, 0);
            }

            foreach (var item in FightData.Team1) {
                AddUnit(item, 1);
            }

            foreach (var unit in Units) {
                AddSkillsForUnit(unit);
            }
            
            foreach (var unit in Units) {
                unit.Init();
            }

            // The handlers are attached after Init, so deaths or skill uses raised during Init do
            // not reach them.
            Events.UnitDied.Add(OnUnitDied);
            Events.UnitUsedSkill.Add(OnUnitUsedSkill);
            
            Events.FightStarted.Dispatch();
        }


        /// <summary>
        /// Team 0 alive with team 1 empty is a win; team 0 empty is a loss even if team 1 is empty
        /// too; both alive leaves the fight running.
        /// </summary>
        private void CheckForEnd()
        {
            var team0Exists = false;
            var team1Exists = false;
            
            if (Teams[0].Count > 0) {
                team0Exists = true;
            }

            if (Teams[1].Count > 0) {
                team1Exists = true;
            }

            if (team0Exists && !team1Exists) {
                FightData.IsFinished = true;
                FightData.IsWon = true;
                OnFightEnded();
            } else if (!team0Exists) {
                FightData.IsFinished = true;
                FightData.IsWon = false;
                OnFightEnded();
            }
        }

        public void Calculate(double deltaTime)
        {
            // Checked before the first step so a fight with an empty team ends without simulating.
            CheckForEnd();
            
            while (!FightData.IsFinished) {
                Update(deltaTime);

                // If the fight has not finished after more than 100000 updates it is flagged as
                // failed and the loop stops. With deltaTime 16 and the default 90000 time limit,
                // the timeout alone ends it after about 5625 updates.
                if (FightData.UpdateCount > 100000) {
                    FightData.CalculateFailed = true;
                    Console.WriteLine("Faild to calculate fight, seed: " + FightData.Seed);
                    break;
                }
            }
        }

        /// <summary>
        /// The order is projectiles, projectile cleanup, units, unit cleanup, end-delay check, time
        /// limit, forced end. If several end conditions hold in one step, the last one reached sets
        /// IsWon.
        /// </summary>
        public void Update(double deltaTime)
        {
            FightData.UpdateCount++;
            FightData.Duration += deltaTime;

            foreach (var projectile in Projectiles) {
                projectile.Update(deltaTime);
            }

            // Hits and endings during the loop above only queue projectiles, because removing from
            // Projectiles inside its foreach would throw; they are removed here instead.
            if (DeadProjectiles.Count > 0) {
                foreach (var projectile in DeadProjectiles) {
                    Projectiles.Remove(projectile);
                    ProjectileFactory.ReturnProjectile(projectile);
                }
                DeadProjectiles.Clear();
            }
            
            foreach (var unit in Units) {
                unit.Update(deltaTime);
            }

            // Dead units leave Units and their team for GraveyardUnits, and any death restarts the
            // end delay so the result is only checked after it passes.
            if (DeadUnits.Count > 0) {
                foreach (var unit in DeadUnits) {
                    Units.Remove(unit);
                    Teams[unit.Team].Remove(unit);
                    GraveyardUnits.Add(unit);
                }
                DeadUnits.Clear();
                RefreshEndTimeLeft();
            }

            // Once the delay has run out, CheckForEnd runs on every step until a death or Special
            // skill restarts it.
            _endTimeLeft -= deltaTime;
            if (_endTimeLeft <= 0) {
                CheckForEnd();
            }

            // deltaTime is subtracted from the remaining time, so both share a unit; running out
            // clamps the time to 0 and counts as a loss.
            FightData.TimeLeftMiliSec -= deltaTime;
            if (FightData.TimeLeftMiliSec <= 0) {
                FightData.TimeLeftMiliSec = 0;
                FightData.IsFinished = true;
                FightData.IsWon = false;
                OnFightEnded();
            }

            // A forced end always counts as a loss.
            if (_isForceEnd) {
                FightData.IsFinished = true;
                FightData.IsWon = false;
                OnFightEnded();
            }
        }

        /// <summary>
        /// Builds a unit from its data and registers it in Units, the data map, its team list and
        /// FightData.UnitsAfterFight.
        /// </summary>
        private void AddUnit(UnitData unitData, int team) {

            var unit = UnitFactory.FromData(unitData);

            // The list a unit came from decides its team, overriding the team stored in its data.
            if (unit.Team != team) {
                unit.Team = team;
            }

            unit.Id = UnitIdCount++;

            // Integer division: the default StageWidth of 120000 gives 60000.
            unit.Mover.HalfStageWidth = FightData.StageWidth / 2;

            Units.Add(unit);
            // Dictionary.Add throws if the same UnitData object appears twice in the rosters.
            UnitDataToUnitMap.Add(unitData, unit);
            Teams[unit.Team].Add(unit);
            unit.Fight = this;
            FightData.UnitsAfterFight.Add(unit);

            // Units without a line are spread round-robin over Lines with one counter shared by
            // both teams; with 3 lines, four such units get 0, 1, 2, 0. Units with an explicit
            // line do not advance the counter.
            if (unitData.Line == NO_LINE_SET) {
                unit.Mover.Line = _nextLine;
                _nextLine++;
                if (_nextLine >= Lines) {
                    _nextLine = 0;
                }
            } else {
                unit.Mover.Line = unitData.Line;
            }
        }

        private void AddSkillsForUnit(Unit unit)
        {
            UnitFactory.AddSkillsToUnit(unit);
        }

        /// <summary>
        /// Throws KeyNotFoundException for data that was not in this fight's rosters.
        /// </summary>
        public Unit GetUnit(UnitData unitData)
        {
            return UnitDataToUnitMap[unitData];
        }

        /// <summary>
        /// The Contains check keeps a unit from being queued twice when its death is reported more
        /// than once in a step.
        /// </summary>
        private void OnUnitDied(Unit unit, Skill skill)
        {
            if (!DeadUnits.Contains(unit)) {
                DeadUnits.Add(unit);
            }
        }

        /// <summary>
        /// Notifies living, buried and still-queued dead units alike, then ends every projectile
        /// still in flight.
        /// </summary>
        private void OnFightEnded()
        {
            foreach (var unit in Units) {
                unit.OnFightEnded();
            }

            foreach (var unit in GraveyardUnits) {
                unit.OnFightEnded();
            }
            foreach (var unit in DeadUnits) {
                unit.OnFightEnded();
            }
            
            foreach (var projectile in Projectiles) {
                projectile.End();
            }
        }

        /// <summary>
        /// Target.Target has no lookup and gives null. With kill prediction on, units marked as
        /// killed are skipped, and if that leaves no target the lookup runs once more without
        /// prediction, so a unit about to die is returned rather than none.
        /// </summary>
        public Unit GetTarget(Unit unit, Targeting targeting, Target target, bool useKillPrediction = false)
        {
            Unit targetToReturn = null;
            
            switch (target) {
                case Target.Enemy:
                    targetToReturn = GetEnemy(unit, targeting, useKillPrediction);
                    break;
                case Target.Self:
                    targetToReturn = unit;
                    break;
                case Target.Friend:
                    targetToReturn = GetFriend(unit, targeting, useKillPrediction);
                    break;
                case Target.Target:
                    break;
            }
            
            if (targetToReturn == null && useKillPrediction)
            {
                targetToReturn = GetTarget(unit, targeting, target, false);
            }
            
            return targetToReturn;
        }

        public bool IsEnemy(Unit a, Unit b)
        {
            return a.Team != b.Team;
        }

        public bool IsFriend(Unit a, Unit b)
        {
            return a.Team == b.Team;
        }

        /// <summary>
        /// Only Nearest and HighestDps are handled for enemies; any other Targeting value returns
        /// null.
        /// </summary>
        public Unit GetEnemy(Unit unit, Targeting targeting, bool useKillPrediction = false)
        {
            switch (targeting) 
            {
                case Targeting.Nearest:
                    return GetNearestEnemy(unit, useKillPrediction);
                case Targeting.HighestDps:
                    return GetHighestDps(GetEnemyTeam(unit), useKillPrediction);
            }

            return null;
        }

        /// <summary>
        /// Nearest excludes the caller, while HighestDps and LowestHpPercentage search the whole
        /// team including it.
        /// </summary>
        public Unit GetFriend(Unit unit, Targeting targeting, bool useKillPrediction = false)
        {
            switch (targeting) 
            {
                case Targeting.Nearest:
                    return GetNearestFriend(unit, useKillPrediction);
                case Targeting.HighestDps:
                    return GetHighestDps(GetMyTeam(unit), useKillPrediction);
                case Targeting.LowestHpPercentage:
                    return GetLowestHpPercentage(GetMyTeam(unit), useKillPrediction);
            }

            return null;
        }

        /// <summary>
        /// Picks the largest Data.Dps; the strict comparison keeps the earlier unit on ties, and
        /// index 0 is returned when no unit has Dps above 0. Example: Dps 10, 30, 30 returns the
        /// unit at index 1.
        /// </summary>
        public Unit GetHighestDps(List<Unit> list, bool useKillPrediction = false)
        {
            if (list.Count > 0){
                double maxDps = 0;
                int unitIndex = 0;
                for (int i = 0; i < list.Count; i++) {
                    if (useKillPrediction && list[i].Status.IsMarkedAsKilled)
                    {
                        continue;
                    }
                    
                    if (list[i].Data.Dps > maxDps) {
                        maxDps = list[i].Data.Dps;
                        unitIndex = i;
                    }
                }
                return list[unitIndex];
            }

            return null;
        }

        /// <summary>
        /// Picks the smallest Stats.RelativeHp; the running minimum starts at 1, so only a unit
        /// below 1 can replace the default index 0. Example: 1, 0.4, 0.7 returns index 1.
        /// </summary>
        public Unit GetLowestHpPercentage(List<Unit> list, bool useKillPrediction = false)
        {
            if (list.Count > 0) {
                double minHpPercentage = 1;
                int unitIndex = 0;
                for (int i = 0; i < list.Count; i++) {
                    if (useKillPrediction && list[i].Status.IsMarkedAsKilled)
                    {
                        continue;
                    }
                    
                    var hpPercentage = list[i].Stats.RelativeHp;
                    if (hpPercentage < minHpPercentage) {
                        minHpPercentage = hpPercentage;
                        unitIndex = i;
                    }
                }
                return list[unitIndex];
            }

            return null;
        }

        /// <summary>
        /// Picks through the fight's Random seeded from FightData.Seed; an empty enemy team gives
        /// null.
        /// </summary>
        public Unit GetRandomEnemy(Unit unit)
        {
            var enemyTeam = GetEnemyTeam(unit);
            if (enemyTeam.Count > 0) {
                return enemyTeam[Random.Int(0, enemyTeam.Count)];
            }

            return null;
        }

        /// <summary>
        /// Returns the shared Temp.Units sorted by distance from unit; the next call to this or
        /// GetFriends overwrites it, so callers must copy it to keep it.
        /// </summary>
        public List<Unit> GetNearestEnemies(Unit unit)
        {
            var list = Temp.Units;
            list.Clear();
            list.AddRange(GetEnemyTeam(unit));
            // The comparer takes no reference unit, so the reference is passed through Temp.Unit
            // and must be set before sorting.
            Temp.Unit = unit;
            list.Sort(SortUnitsByDistance);
            return list;
        }

        /// <summary>
        /// Fills the fixed-size Temp.UnitsArray: at most its length of enemies are copied in team
        /// order, the remaining slots are set to null, and only the filled part is sorted, so nulls
        /// stay at the end. Example: length 5 with three enemies gives three sorted units and two
        /// nulls.
        /// </summary>
        public Unit[] GetNearestEnemiesArray(Unit unit)
        {
            var array = Temp.UnitsArray;
            var list = GetEnemyTeam(unit);

            var arrayLen = array.Length;
            var listLen = list.Count;
            
            for (int i = 0; i < arrayLen; i++) {
                if (i < listLen) {
                    array[i] = list[i];
                } else {
                    array[i] = null;
                }
            }
            
            Temp.Unit = unit;
            Array.Sort(array, 0, Math.Min(arrayLen, listLen), Comparer<Unit>.Create(SortUnitsByDistance));
            return array;
        }

        public Unit GetNearestEnemy(Unit unit, bool useKillPrediction = false)
        {
            return GetNearestUnit(unit, GetEnemyTeam(unit), useKillPrediction);
        }

        /// <summary>
        /// Falls back to the unit itself when no teammate is found, so a unit without teammates
        /// targets itself.
        /// </summary>
        public Unit GetNearestFriend(Unit unit, bool useKillPrediction = false)
        {
            var friend = GetNearestUnit(unit, GetFriends(unit), useKillPrediction);
            if (friend == null)
            {
                friend = unit;
            }
            return friend;
        }

        /// <summary>
        /// Distance is the absolute difference of Mover.X only; the first unit at the minimum wins,
        /// and null comes back for an empty list or when prediction skips everyone. The unit itself
        /// is not excluded, so callers pass lists that do not contain it.
        /// </summary>
        public Unit GetNearestUnit(Unit unit, List<Unit> team, bool useKillPrediction = false)
        {
            Unit foundUnit = null;
            double minDistance = double.MaxValue;

            var count = team.Count;
            for (int i = 0; i < count; i++) {
                var other = team[i];
                if (useKillPrediction && other.Status.IsMarkedAsKilled)
                {
                    continue;
                }
                
                var distance = Math.Abs(unit.Mover.X - other.Mover.X);

                if (distance < minDistance) {
                    minDistance = distance;
                    foundUnit = other;
                }
            }

            return foundUnit;
        }

        /// <summary>
        /// Any team id other than 0 is treated as team 1, whose enemy is team 0.
        /// </summary>
        public List<Unit> GetEnemyTeam(Unit unit)
        {
            var teamId = unit.Team;

            return teamId == 0 ? Teams[1] : Teams[0];
        }

        public List<Unit> GetMyTeam(Unit unit)
        {
            return Teams[unit.Team];
        }

        /// <summary>
        /// Copies the unit's team without the unit into the shared Temp.Units, overwriting any list
        /// returned earlier by GetNearestEnemies.
        /// </summary>
        public List<Unit> GetFriends(Unit unit)
        {
            var list = Temp.Units;
            list.Clear();
            list.AddRange(GetMyTeam(unit));
            list.Remove(unit);
            return list;
        }

        /// <summary>
        /// Orders by squared X distance from Temp.Unit, which ranks the same as absolute distance.
        /// Example: reference at X 10, a at 4 and b at 13 give 36 and 9, so b sorts first.
        /// </summary>
        public int SortUnitsByDistance(Unit a, Unit b)
        {
            var dif = Temp.Unit.Mover.X - a.Mover.X;
            var bif = Temp.Unit.Mover.X - b.Mover.X;

            dif *= dif;
            bif *= bif;
            
            return dif.CompareTo(bif);
        }

        public double GetUnitDistance(Unit a, Unit b)
        {
            return Math.Abs(a.Mover.X - b.Mover.X);
        }

        /// <summary>
        /// OnHit and OnEnd both queue the projectile in DeadProjectiles; it stays in Projectiles
        /// until the cleanup that follows the projectile pass in Update.
        /// </summary>
        public Projectile AddProjectile(Skill skill)
        {
            var projectile = ProjectileFactory.FromSkill(skill);
            projectile.OnHit.AddOnce(RemoveProjectileOnHit);
            projectile.OnEnd.AddOnce(RemoveProjectile);
            Projectiles.Add(projectile);
            return projectile;
        }

        private void RemoveProjectileOnHit(Projectile projectile, Unit unit)
        {
            RemoveProjectile(projectile);
        }

        private void RemoveProjectile(Projectile projectile)
        {
            DeadProjectiles.Add(projectile);
        }

        /// <summary>
        /// Finds the target and then the caster among living units by side and SquadPositionIndex,
        /// with the left side being team 0, and takes the first match. If either is missing a
        /// warning is logged and nothing happens; otherwise the caster's AI is told to use skillId
        /// on the target.
        /// </summary>
        public void ForceSkillUse(bool isLeftTeam, int slot, string skillId, bool targetIsLeftTeam, int targetSlot)
        {
            Unit target = null;
            foreach (var unit in Units) {
                if (targetIsLeftTeam && unit.Team != 0) {
                    continue;
                }
                
                if (!targetIsLeftTeam && unit.Team == 0) {
                    continue;
                }

                if (unit.Data.SquadPositionIndex != targetSlot) {
                    continue;
                }

                target = unit;
                break;
            }

            if (target == null) {
                Log.Warning("Failed to find target for ForceSkillUse");
                return;
            }

            Unit caster = null;
            foreach (var unit in Units) {
                if (isLeftTeam && unit.Team != 0) {
                    continue;
                }
                
                if (!isLeftTeam && unit.Team == 0) {
                    continue;
                }

                if (unit.Data.SquadPositionIndex != slot) {
                    continue;
                }

                caster = unit;
                break;
            }

            if (caster == null) {
                Log.Warning("Failed to find caster for ForceSkillUse");
                return;
            }

            caster.AI.ForceSkillUse(skillId, target);
        }

        /// <summary>
        /// The unit moves between the team lists and its Team flips between 0 and 1 before
        /// UnitChangedTeam fires, so handlers already see the new team.
        /// </summary>
        public void SwitchUnitsTeam(Unit unit)
        {
            Teams[unit.Team].Remove(unit);
            unit.Team = unit.Team == 0 ? 1 : 0;
            Teams[unit.Team].Add(unit);

            Events.UnitChangedTeam.Dispatch(unit);
        }

        /// <summary>
        /// Only sets a flag; the fight ends as a loss at the end of the next Update.
        /// </summary>
        public void ForceEnd()
        {
            _isForceEnd = true;
        }

        /// <summary>
        /// A negative value shortens the remaining time; Update ends the fight once it reaches 0.
        /// </summary>
        public void AddTime(int timeMiliSec)
        {
            FightData.TimeLeftMiliSec += timeMiliSec;
        }

        public double GetTime()
        {
            return FightData.TimeLeftMiliSec;
        }

        /// <summary>
        /// A Special skill restarts the end delay as a death does, so the result is only checked
        /// once FightEndLastSkillDelay has passed after the last one.
        /// </summary>
        private void OnUnitUsedSkill(Unit unit, Skill skill, Unit target)
        {
            if (skill.IsTriggerSkillType(TriggerSkillType.Special))
            {
                RefreshEndTimeLeft();
            }
        }

        /// <summary>
        /// Multiplies by 1000 into the step unit: a delay of 2.5 gives 2500.
        /// </summary>
        private void RefreshEndTimeLeft()
        {
            _endTimeLeft = FightData.FightEndLastSkillDelay * 1000.0;
        }
    }
}
