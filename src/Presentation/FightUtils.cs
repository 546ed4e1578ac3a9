/*
 * Builds fight inputs from game definitions and hero data, runs the fight simulation, and converts
 * between logical, pixel and Unity coordinates for the fight view. A FightUtils instance must be
 * constructed first, because its constructor fills the static context and model fields that every
 * other static method reads. Teams come from campaign, intro, dungeon or tower enemy definitions,
 * from a player squad, from id lists, or from session data. CalculateStage then plays their squads
 * wave by wave. For each wave, CalculateFight places the two current squads' units, adds buffs and
 * element bonuses, and runs a Fight. A unit's placement combines a side offset, an in-squad column
 * offset and a line chosen from its squad position index.
 */
using System;
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightUtils
    {
        /// <summary>
        /// Next instance id for a hero built by GetFightTeam; it is post-incremented for each hero,
        /// so successive calls keep counting up from where the last one stopped.
        /// </summary>
        public static int HERO_INSTANCE_ID = 1000000;
        /// <summary>
        /// Same scheme for the weapons GetFightTeam creates, counted separately from the hero ids.
        /// </summary>
        public static int WEAPON_INSTANCE_ID = 1000000;
        
        /// <summary>
        /// These are static, so the FightUtils instance constructed last supplies definitions,
        /// models and settings to every static method; before any construction they are null.
        /// </summary>
        private static DefinitionsModel _definitionsModel;
        private static IHeroModel _heroModel;
        private static IWeaponModel _weaponModel;
        private static IGameContext _gameContext;

        /// <summary>
        /// Must run before any static method here; it copies the context's definitions and
        /// read-only hero and weapon models into the static fields.
        /// </summary>
        public FightUtils(IGameContext gameContext)
        {
            _gameContext = gameContext;
            _definitionsModel = _gameContext.DefinitionsModel;
            _heroModel = _gameContext.HeroModelReadOnly;
            _weaponModel = _gameContext.WeaponModelReadOnly;
        }

        /// <summary>
        /// Plays a stage as a chain of wave fights until one side runs out of squads. Each fight
        /// pits the left squad at currentWaveLeft against the right squad at currentWaveRight, and
        /// the loser's side moves on to its next squad. The loop therefore ends after at most left
        /// plus right squad count minus one fights. isWon is true when every right squad was
        /// beaten. leftTeams and rightTeams hold, per fight, the heroes of the two squads that took
        /// part.
        /// </summary>
        public static List<FightData> CalculateStage(string stageId, string fightsOffsetId, FightTeam leftFightTeam, FightTeam rightFightTeam, out bool isWon, out List<List<IHeroDataReadOnly>> leftTeams, out List<List<IHeroDataReadOnly>> rightTeams)
        {
            List<FightData> fightDatas = new List<FightData>();
            int currentWaveLeft = 0;
            int currentWaveRight = 0;
            // Moves one step right after each left win and one step left after each loss, and
            // picks the stage width for the next fight; it can go negative.
            int currentFightPosition = 0;
            int currentStep = 0;
            bool hasFinished = false;

            isWon = false;
            leftTeams = new List<List<IHeroDataReadOnly>>();
            rightTeams = new List<List<IHeroDataReadOnly>>();
            
            while (!hasFinished)
            {
                // A fresh seed for each wave fight; the int overload of Range excludes
                // int.MaxValue. ForzeZeroSeed pins every fight to seed 0, which makes the fights
                // repeatable.
                int randomSeed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
                if (_gameContext.GameSettings.ForzeZeroSeed)
                {
                    randomSeed = 0;
                }

                // The id names the stage and the one-based right-side wave being fought: stage "s"
                // facing its second wave gives "s 2".
                string id = stageId + " " + (currentWaveRight + 1);
                FightData fightData = CalculateFight(id, randomSeed, fightsOffsetId, currentFightPosition, leftFightTeam,
                    rightFightTeam, currentWaveLeft, currentWaveRight);
                fightDatas.Add(fightData);
                
                bool isAttackerWon = fightData.IsWon;

                // The squads are recorded before the wave counters move, so index currentStep
                // lines up with fightDatas[currentStep].
                leftTeams.Add(new List<IHeroDataReadOnly>());
                rightTeams.Add(new List<IHeroDataReadOnly>());
                leftTeams[currentStep].AddRange(leftFightTeam.Squads[currentWaveLeft].HeroDatas);
                rightTeams[currentStep].AddRange(rightFightTeam.Squads[currentWaveRight].HeroDatas);
                
                // Example with 2 left and 3 right squads: win, loss, win, win moves right to wave
                // 1, left to wave 1, then right to waves 2 and 3. The last reaches the count of 3,
                // so the stage ends won after four fights, which use positions 0, 1, 0 and 1.
                if (isAttackerWon)
                {
                    currentWaveRight++;
                    if (currentWaveRight >= rightFightTeam.Squads.Count)
                    {
                        hasFinished = true;
                        isWon = true;
                    }
                    else
                    {
                        currentFightPosition++;
                    }
                }
                else
                {
                    currentWaveLeft++;
                    if (currentWaveLeft >= leftFightTeam.Squads.Count)
                    {
                        hasFinished = true;
                        isWon = false;
                    }
                    else
                    {
                        currentFightPosition--;
                    }
                }

                currentStep++;
            }
            
            return fightDatas;
        }

        /// <summary>
        /// Builds the input for one wave fight and simulates it. The offset definition supplies the
        /// line count, and the stage width is read from that same definition at the given position.
        /// Every buff definition and the element bonus string are copied in. Then the two current
        /// squads' units are placed: left units go into Team0 and right units into Team1.
        /// </summary>
        public static FightData CalculateFight(string id, int randomSeed, string fightsOffsetId, int currentFightPositionIndex, FightTeam leftFightTeam,
            FightTeam rightFightTeam, int currentWaveLeft, int currentWaveRight)
        {
            FightsOffsetDefData offsetDefData =
                _definitionsModel.FightsOffsetDefModel.GetDefinition(fightsOffsetId, false);
            int lines = offsetDefData.lines;

            FightData fightData = new FightData
            {
                GettingHitEnergyGain = Constants.Instance.getting_hit_energy_gain,
                StartingEnergy = Constants.Instance.starting_energy,
                FightEndLastSkillDelay = Constants.Instance.fight_end_last_skill_delay,
                
                Id = id,
                Seed = randomSeed,
                StageWidth = GetFightWidth(fightsOffsetId, currentFightPositionIndex),
                Lines = lines
            };

            foreach (var buffDef in _definitionsModel.BuffsDefModel.GetDefinitions())
            {
                fightData.BuffDatas.Add(BuffDefToBuffData(buffDef));
            }

            fightData.ElementBonuses = _definitionsModel.ElementDefModel.GetElementBonusesString();

            // X and Line are written onto the UnitData objects held by the squad itself, not onto
            // copies, before those objects join Team0.
            foreach (var unitData in leftFightTeam.Squads[currentWaveLeft].UnitDatas)
            {
                int line = GetLineForSquadPositionIndex(unitData.SquadPositionIndex, lines);
                int positionX = GetFightUnitPositionX(true, unitData.SquadPositionIndex);

                unitData.X = positionX;
                unitData.Line = line;
                fightData.Team0.Add(unitData);
            }
            
            // The right side mirrors the left: with isLeft false, both position offsets keep their
            // positive-side sign, and units go to Team1.
            foreach (var unitData in rightFightTeam.Squads[currentWaveRight].UnitDatas)
            {
                int line = GetLineForSquadPositionIndex(unitData.SquadPositionIndex, lines);
                int positionX = GetFightUnitPositionX(false, unitData.SquadPositionIndex);

                unitData.X = positionX;
                unitData.Line = line;
                fightData.Team1.Add(unitData);
            }

            return CalculateFight(fightData);
        }

        /// <summary>
        /// Runs a prepared FightData through a Fight with the fixed step fight_delta_time. It
        /// returns the Fight's own FightData, whose IsWon CalculateStage reads.
        /// </summary>
        public static FightData CalculateFight(FightData fightData)
        {
            Fight fight = new Fight(fightData);
            
            fight.Calculate(Constants.Instance.fight_delta_time);

            return fight.FightData;
        }

        /// <summary>
        /// A null definition from this lookup makes GetEnemies return null.
        /// </summary>
        public static FightTeam GetCampaignEnemies(string stageId)
        {
            CampaignDefData campaignDefData = _definitionsModel.CampaignDefModel.GetDefinition(stageId, false);
            return GetEnemies(campaignDefData);
        }
        
        /// <summary>
        /// Always uses the first intro fight definition.
        /// </summary>
        public static FightTeam GetIntroEnemies()
        {
            IntroFightDefData introDefData = _definitionsModel.IntroFightDefModel.GetDefinitions()[0];
            return GetEnemies(introDefData);
        }
        
        public static FightTeam GetDungeonEnemies(string stageId)
        {
            DungeonDefData dungeonDefData = _definitionsModel.DungeonDefModel.GetDefinition(stageId, false);
            return GetEnemies(dungeonDefData);
        }
        
        /// <summary>
        /// Tower stages are looked up by an int key rather than a string id.
        /// </summary>
        public static FightTeam GetTowerEnemies(int stageId)
        {
            TowerDefData towerDefData = _definitionsModel.TowerDefModel.GetDefinition(stageId, false, true);
            return GetEnemies(towerDefData);
        }

        /// <summary>
        /// Turns an enemy definition into a team with one squad per comma-separated wave in
        /// enemies. Each wave's weight divided by the weight sum is passed to EnemySquadParser as
        /// damageMultiplier. Example: weights [1, 3] with three waves give a sum of 4, so the
        /// shares are 0.25 and 0.75. The third wave has no weight, so it counts as 1 and gets 1 / 4
        /// = 0.25; that default 1 is not added to the sum.
        /// </summary>
        private static FightTeam GetEnemies(EnemyDefData enemyDefData)
        {
            if (enemyDefData == null)
            {
                return null;
            }
            
            FightTeam fightTeam = new FightTeam();
            
            string enemiesString = enemyDefData.enemies;
            string[] waveStrings = enemiesString.Split(',');

            float[] enemyWeights = enemyDefData.WaveWeights;
            float weightSum = 0;
            foreach (var weight in enemyWeights)
            {
                weightSum += weight;
            }

            // When all weights are zero or there are none, every wave gets the even share 1/n, for
            // example 0.25 each for four waves. Emptying the array sends every wave to the 1f
            // branch below.
            if (weightSum == 0)
            {
                weightSum = waveStrings.Length;
                enemyWeights = new float[0];
            }

            for (int i = 0; i < waveStrings.Length; i++)
            {
                var waveString = waveStrings[i];
                float wave = 0f;
                if (enemyWeights.Length > i)
                {
                    wave = enemyWeights[i];
                }
                else
                {
                    wave = 1f;
                }

                float damageMultiplier = wave / weightSum;
                FightSquad squad = EnemySquadParser.CreateSquad(enemyDefData, waveString, _definitionsModel, _heroModel, damageMultiplier);
                fightTeam.Squads.Add(squad);
            }
            
            return fightTeam;
        }

        /// <summary>
        /// Builds a one-squad team from the player's squad slots and skips empty ones. Leadership
        /// comes from the slot type and the position index from the slot definition, so gaps do not
        /// shift the other heroes.
        /// </summary>
        public static FightTeam GetPlayersFightTeam(Squad squad)
        {
            FightTeam fightTeam = new FightTeam();
            FightSquad fightSquad = new FightSquad();
            fightTeam.Squads.Add(fightSquad);
            
            foreach (var squadSlot in squad.SquadSlots)
            {
                if (squadSlot.HeroData == null)
                {
                    continue;
                }
                
                var heroData = squadSlot.HeroData;
                fightSquad.HeroDatas.Add(heroData);
                
                bool isLeader = squadSlot.SlotDefinition.SquadSlotType == SquadSlotType.Leader;
                UnitData unitData = HeroData2UnitData(heroData, isLeader);
                unitData.SquadPositionIndex = squadSlot.SlotDefinition.Position;
                fightSquad.UnitDatas.Add(unitData);
            }

            return fightTeam;
        }
        
        /// <summary>
        /// Builds a single-squad team from hero definition ids, all at one level, star count and
        /// weapon level. Each array index becomes the squad position, and index 2 is the leader;
        /// empty ids are skipped without shifting later heroes. Without weaponIds, each hero takes
        /// its definition's weapon. With weaponIds, the weapon at the same index is used, and a
        /// length mismatch is only logged.
        /// </summary>
        public static FightTeam GetFightTeam(string[] unitIds, int level, int playerId, int stars = 0, string[] weaponIds = null, int weaponLevel = 1)
        {
            FightTeam fightTeam = new FightTeam();
            FightSquad fightSquad = new FightSquad();

            if (weaponIds != null && unitIds.Length != weaponIds.Length)
            {
                Log.Error("FightUtils.GetFightTeam different number of weapons and heroes: " + unitIds.Length + " to " + weaponIds.Length);
            }

            for (var index = 0; index < unitIds.Length; index++)
            {
                var unitId = unitIds[index];
                
                if (String.IsNullOrEmpty(unitId))
                {
                    continue;
                }
                
                string weaponId;
                
                HeroDefData heroDefinition = _definitionsModel.HeroDefModel.GetDefinition(unitId, false);
                if (weaponIds == null)
                {
                    weaponId = heroDefinition.weapon_id;
                }
                else
                {
                    weaponId = weaponIds[index];
                }
                
                WeaponDefData weaponDefinition = _definitionsModel.WeaponsDefModel.GetDefinition(weaponId, false);

                if (heroDefinition == null)
                {
                    Log.Error("GetFightTeam: Missing hero definition: " + unitId);
                    continue;
                }

                HeroSessionData heroSessionData = new HeroSessionData
                {
                    InstId = HERO_INSTANCE_ID++,
                    PlayerId = playerId,
                    DefId = heroDefinition.def_id,
                    Level = level,
                    IsAdvanceNeeded = true
                };

                // Stars above the definition's base become evolve levels: base 3 and stars 5 give
                // EvolveLevel 2. Equal or lower stars, including the default 0, leave EvolveLevel
                // unset.
                if (stars > heroDefinition.stars)
                {
                    heroSessionData.EvolveLevel = stars - heroDefinition.stars;
                }
                
                WeaponSessionData weaponSessionData = new WeaponSessionData()
                {
                    InstId = WEAPON_INSTANCE_ID++,
                    DefId = weaponDefinition.def_id,
                    Level = weaponLevel,
                    Xp = 0
                };
                
                // The weapon is built through the enemy path and cast to WeaponData, and the hero
                // is then created already holding it.
                WeaponData weaponData = _weaponModel.CreateEnemyWeaponData(weaponDefinition, weaponSessionData, true) as WeaponData;
                
                IHeroDataReadOnly heroData = _heroModel.CreateHeroDataWithWeapon(heroDefinition, heroSessionData, weaponData);

                bool isLeader = index == 2;
                UnitData unitData = HeroData2UnitData(heroData, isLeader);
                unitData.SquadPositionIndex = index;

                fightSquad.HeroDatas.Add(heroData);
                fightSquad.UnitDatas.Add(unitData);
            }

            fightTeam.Squads.Add(fightSquad);
            return fightTeam;
        }

        /// <summary>
        /// Builds one squad per session entry, in list order. Null hero entries are skipped but
        /// still take up their index, which becomes SquadPositionIndex, and index 2 is the leader.
        /// Weapon id 0 means the hero's default weapon from its definition; any other id is looked
        /// up among existing weapons. A null weapon result throws, with the hero definition as JSON
        /// in the message.
        /// </summary>
        public static FightTeam GetFightTeamFromSessionDatas(List<HeroesSessionData> heroesSessionDatas)
        {
            FightTeam fightTeam = new FightTeam();
            // Each session entry gets its own FightSquad instance, so every Squads entry holds
            // only that entry's heroes.
            foreach (var heroesSessionData in heroesSessionDatas)
            {
                FightSquad fightSquad = new FightSquad();
                List<HeroSessionData> heroSessionDatas = heroesSessionData.Heroes;
                
                for (var index = 0; index < heroSessionDatas.Count; index++)
                {
                    var heroSessionData = heroSessionDatas[index];
                    if (heroSessionData == null)
                    {
                        continue;
                    }
                
                    HeroDefData heroDefinition = _definitionsModel.HeroDefModel.GetDefinition(heroSessionData.DefId, false, true);
                    WeaponData weaponData = null;
                    int weaponId = heroSessionData.Equipment.WeaponId;
                    if (weaponId == 0)
                    {
                        weaponData = _weaponModel.GetDefaultWeapon(heroDefinition.weapon_id) as WeaponData;
                    }
                    else
                    {
                        weaponData = _weaponModel.GetWeapon(weaponId) as WeaponData;
                    }

                    if (weaponData == null)
                    {
                        throw new Exception("FightUtils.GetFightTeamFromSessionDatas: Failed to get WeaponData from id:" + weaponId + " for character: " + JsonUtility.ToJson(heroDefinition));
                    }
                    
                    WeaponDefData weaponDefinition = _definitionsModel.WeaponsDefModel.GetDefinition(weaponData.def_id, false, true);
                    
                    HeroData heroData = _heroModel.CreateHeroData(heroDefinition, heroSessionData, true);
                    heroData.EquipWeapon(weaponData, true);

                    bool isLeader = index == 2;
                    UnitData unitData = HeroData2UnitData(heroData, isLeader);
                    unitData.SquadPositionIndex = index;
                    
                    fightSquad.HeroDatas.Add(heroData);
                    fightSquad.UnitDatas.Add(unitData);
                }
                
                fightTeam.Squads.Add(fightSquad);
            }

            return fightTeam;
        }

        /// <summary>
        /// Non-negative positions index Offsets, and negative ones index OffsetsNegative by
        /// magnitude, so position -2 reads OffsetsNegative[2] and position 0 always reads the
        /// positive array. The result is scaled to logical units, while GetFightWidth and
        /// GetFightZoom use the same indexing but return raw values.
        /// </summary>
        public static int GetFightOffset(string fightOffsetId, int fightPosition)
        {
            FightsOffsetDefData offsetDefData =
                _definitionsModel.FightsOffsetDefModel.GetDefinition(fightOffsetId, false);

            int result;
            
            if (fightPosition >= 0)
            {
                result = offsetDefData.Offsets[fightPosition];
            }
            else
            {
                result = offsetDefData.OffsetsNegative[-fightPosition];
            }

            result *= Constants.Instance.pixel_to_logical;
            
            return result;
        }
        
        public static int GetFightWidth(string fightOffsetId, int fightPosition)
        {
            FightsOffsetDefData offsetDefData =
                _definitionsModel.FightsOffsetDefModel.GetDefinition(fightOffsetId, false);
                
            if (fightPosition >= 0)
            {
                return offsetDefData.Widths[fightPosition];
            }
            else
            {
                return offsetDefData.WidthsNegative[-fightPosition];
            }
        }
        
        public static float GetFightZoom(string fightOffsetId, int fightPosition)
        {
            FightsOffsetDefData offsetDefData =
                _definitionsModel.FightsOffsetDefModel.GetDefinition(fightOffsetId, false);
                
            if (fightPosition >= 0)
            {
                return offsetDefData.Zooms[fightPosition];
            }
            else
            {
                return offsetDefData.ZoomsNegative[-fightPosition];
            }
        }

        /// <summary>
        /// X is the side's squad offset plus the unit's column offset, both mirrored for the left
        /// side. With fight_squad_offset 100, fight_squad_unit_offset_x 30 and pixel_to_logical 10,
        /// a left unit at index 1 gets -1000 + 300 = -700 and a right one gets 1000 - 300 = 700.
        /// </summary>
        public static int GetFightUnitPositionX(bool isLeft, int squadPositionIndex)
        {
            int squadOffset = GetSquadOffset(isLeft);
            int inSquadPositionOffsetX = GetInSquadPositionOffsetX(squadPositionIndex, isLeft);
            int result = squadOffset + inSquadPositionOffsetX;

            return result;
        }

        /// <summary>
        /// Y comes only from the position definition for the index, so both sides share the same
        /// vertical layout.
        /// </summary>
        public static int GetFightUnitPositionY(bool isLeft, int squadPositionIndex)
        {
            int inSquadPositionOffsetY = GetInSquadPositionOffsetY(squadPositionIndex, isLeft);
            return inSquadPositionOffsetY;
        }
        
        /// <summary>
        /// Left squads sit at the negative offset and right squads at the positive one, scaled from
        /// pixels to logical units.
        /// </summary>
        private static int GetSquadOffset(bool isLeft)
        {
            int squadOffset = Constants.Instance.fight_squad_offset;
            if (isLeft)
            {
                squadOffset *= -1;
            }

            int results = squadOffset * Constants.Instance.pixel_to_logical;

            return results;
        }

        private static int GetInSquadPositionOffsetX(int squadPositionIndex, bool isLeft)
        {
            int inSquadPositionOffsetX = Constants.Instance.fight_squad_unit_offset_x;
            
            // Indices 0-2, 3-5 and 6-8 form three columns at -offset, 0 and +offset before
            // mirroring; any other index is placed at twice the offset.
            switch (squadPositionIndex)
            {
                case 0:
                case 1:
                case 2:
                    inSquadPositionOffsetX *= -1;
                    break;
                case 3:
                case 4:
                case 5:
                    inSquadPositionOffsetX = 0;
                    break;
                case 6:
                case 7:
                case 8:
                    break;
                default:
                    inSquadPositionOffsetX *= 2;
                    break;
            }

            if (isLeft)
            {
                inSquadPositionOffsetX *= -1;
            }

            inSquadPositionOffsetX *= Constants.Instance.pixel_to_logical;

            return inSquadPositionOffsetX;
        }
        
        private static int GetInSquadPositionOffsetY(int squadPositionIndex, bool isLeft)
        {
            int inSquadPositionOffsetY = _definitionsModel.FightPositionDefModel.GetOffsetY(squadPositionIndex);
            inSquadPositionOffsetY *= Constants.Instance.pixel_to_logical;

            return inSquadPositionOffsetY;
        }
        
        public static int GetLineForSquadPositionIndex(int squadPositionIndex, int lines)
        {
            int line = 0;
            
            if (lines == 0)
            {
                return 0;
            }
            else if (lines == 3)
            {
                switch (squadPositionIndex%3)
                {
                    case 0:
                        line = 1;
                        break;
                    case 1:
                        line = 0;
                        break;
                    case 2:
                        line = 2;
                        break;
                }
            }
            else if (lines == 5)
            {
                switch (squadPositionIndex%5)
                {
                    case 0:
                        line = 3;
                        break;
                    case 1:
                        line = 1;
                        break;
                    case 2:
                        line = 0;
                        break;
                    case 3:
                        line = 2;
                        break;
                    case 4:
                        line = 4;
                        break;
                }
            }
            else
            {
                throw new Exception("FightUtils.GetLineForSquadPositionIndex unhandled number of lines: " + lines);
            }
            return line;
        }

        /// <summary>
        /// Converts a hero into a fight unit. Skills are added in this order: basic attack, special
        /// skill, hero skills, leader skills (only when isLeader), then weapon passives, each
        /// filtered by level in AddSkillToUnit. A missing basic attack only logs a warning. Stats
        /// are read from the hero, and Hp starts equal to HpMax. Projectile speeds are converted
        /// from Unity units to logical units through unity_to_pixel and pixel_to_logical.
        /// </summary>
        public static UnitData HeroData2UnitData(IHeroDataReadOnly heroData, bool isLeader)
        {
            UnitData unitData = new UnitData(heroData.InstId);
            
            IWeaponDataReadOnly weaponData = _heroModel.GetWeapon(heroData);
            SkillDefData basicAttackDefData = weaponData.BasicAttack;
            if (basicAttackDefData != null)
            {
                SkillData basicAttack = SkillDefParser.CreateSkillDataFromSkillDefData(basicAttackDefData);
                if (basicAttack != null)
                {
                    AddSkillToUnit(unitData, heroData, basicAttack);
                }
            }
            else
            {
                Log.Warning("FightUtils HeroData2UnitData - weapon definition is missing basic attack: " + weaponData.DefId);
            }
                
            // The as-cast leaves specialAttack null when the parsed skill is not a
            // SpecialSkillData, and then no special skill is added.
            SpecialSkillData specialAttack = SkillDefParser.CreateSkillDataFromSkillDefData(weaponData.SpecialSkill) as SpecialSkillData;
            
            if (specialAttack != null)
            {
                AddSkillToUnit(unitData, heroData, specialAttack);
            }

            foreach (SkillDefData skillDefData in heroData.Skills)
            {
                if (skillDefData != null)
                {
                    SkillData skillData = SkillDefParser.CreateSkillDataFromSkillDefData(skillDefData);
                    if (skillData != null)
                    {
                        AddSkillToUnit(unitData, heroData, skillData);
                    }
                }
            }

            if (isLeader)
            {
                foreach (SkillDefData skillDefData in heroData.LeaderSkills)
                {
                    if (skillDefData != null)
                    {
                        SkillData skillData = SkillDefParser.CreateSkillDataFromSkillDefData(skillDefData);
                        if (skillData != null)
                        {
                            AddSkillToUnit(unitData, heroData, skillData);
                        }
                    }
                }
            }

            foreach (SkillDefData skillDefData in weaponData.PassiveSkills)
            {
                if (skillDefData != null)
                {
                    SkillData skillData = SkillDefParser.CreateSkillDataFromSkillDefData(skillDefData);
                    if (skillData != null)
                    {
                        AddSkillToUnit(unitData, heroData, skillData);
                    }
                }
            }

            unitData.DefId = heroData.DefId;
            unitData.Element = heroData.ElementString;
            unitData.Profession = heroData.GetProfession();
            unitData.Sprite = heroData.GetAssetId();
            // A unit is a boss when its hero definition's Tags contain "Boss".
            unitData.IsBoss = heroData.GetDefinition().Tags.Contains("Boss");
            unitData.Level = heroData.GetLevel();
            unitData.StarCoef = _definitionsModel.ConstantDefModel.Constants.star_coef;
            unitData.Stars = heroData.GetStars();
            
            unitData.AdvanceCoef = heroData.GetStatValue(StatName.AdvanceCoef);
            unitData.Armor = heroData.GetStatValue(StatName.Armor);
            unitData.Hp = unitData.HpMax = heroData.GetStatValue(StatName.Hp);
            unitData.MoveSpeed = heroData.GetStatValue(StatName.MoveSpeed);
            unitData.Range = heroData.GetStatValue(StatName.Range);
            unitData.AttackSpeed = heroData.GetStatValue(StatName.AtkSpeed);
            unitData.EnergyPerBasicAttack = heroData.GetStatValue(StatName.EnergyPerBasicAttack);
            unitData.DodgeChance = heroData.GetStatValue(StatName.DodgeChance);
            unitData.CCResist = heroData.GetStatValue(StatName.CCResist);
            unitData.HitChance = heroData.GetStatValue(StatName.HitChance);
            unitData.Dps = heroData.GetStatValue(StatName.Dps);
            unitData.CritChance = heroData.GetStatValue(StatName.CritChance);
            unitData.CritCoef = heroData.GetStatValue(StatName.CritDamage);
            unitData.BasicAttackProjectileSpeed = (float)(weaponData.Definition.projectile_speed * Constants.Instance.unity_to_pixel * Constants.Instance.pixel_to_logical);
            unitData.SpecialAttackProjectileSpeed = (float)(weaponData.Definition.projectile_speed_special * Constants.Instance.unity_to_pixel * Constants.Instance.pixel_to_logical);
            
            return unitData;
        }
        
        /// <summary>
        /// A skill is added only when the hero's level reaches its LevelRequired: level 10 takes a
        /// skill requiring 10 but not one requiring 11.
        /// </summary>
        private static void AddSkillToUnit(UnitData unitData, IHeroDataReadOnly heroData, SkillData skillData)
        {
            if (heroData.GetLevel() >= skillData.LevelRequired)
            {
                unitData.Skills.Add(skillData);
            }
        }
        
        /// <summary>
        /// Reverses the projectile speed conversion by dividing by unity_to_pixel times
        /// pixel_to_logical. With 100 and 10, 5000 logical units become 5 Unity units.
        /// </summary>
        public static float LogicalUnitsToUnityUnits(double x)
        {
            double unityToPixel = Constants.Instance.unity_to_pixel;
            double pixelToLogical = Constants.Instance.pixel_to_logical;
            double pixelsPerUnit = unityToPixel * pixelToLogical;
            double result = x / pixelsPerUnit;
            return (float)result;
        }

        /// <summary>
        /// Copies a buff definition's fields into a fight BuffData; CalculateFight adds one for
        /// each buff definition to every fight.
        /// </summary>
        public static BuffData BuffDefToBuffData(BuffDefData buffDefData)
        {
            BuffData buffData = new BuffData
            {
                Id = buffDefData.id,
                IsDispellable = buffDefData.dispellable,
                IsPositive = buffDefData.is_positive,
                StackLimit = buffDefData.stack_limit,
                StackType = buffDefData.stack_type,
                Stat = buffDefData.stat,
                Type = buffDefData.type,
                Code = buffDefData.code,
                Tags = buffDefData.Tags,
                IsCC = buffDefData.is_cc,
            };
            return buffData;
        }

        /// <summary>
        /// Dividing the camera's screen point by the canvas scale factor gives a position in the
        /// canvas's own units; the z value is divided as well.
        /// </summary>
        public static Vector3 WorldToScreenPosition(Vector3 worldPosition, Camera camera, Canvas canvas)
        {
            Vector3 result = camera.WorldToScreenPoint(worldPosition);
            float scaleFactor = canvas.scaleFactor;
            result /= scaleFactor;
            return result;
        }

        /// <summary>
        /// The point is taken relative to the rect's anchored position and then tested against the
        /// rect, which Unity expresses around the pivot in local space.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rectTransform, Vector3 position)
        {
            Vector3 offset = position - rectTransform.anchoredPosition3D;
            bool rectangleContainsScreenPoint = rectTransform.rect.Contains(offset);
            return rectangleContainsScreenPoint;
        }
    }
}
