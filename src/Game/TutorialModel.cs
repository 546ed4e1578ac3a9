/*
 * Builds the fixed intro fight for the tutorial and tracks which tutorial groups are enabled.
 * Start reads the first IntroFight row, creates heroes and weapons from its comma lists, and lays
 * them into a hard-coded nine-slot squad. One hero is set aside as IntroFightHeroToEquip instead
 * of going into the squad. Group state lives in a TutorialSessionModel registered under
 * "tutorial", and the group methods read and write its EnabledGroups list directly.
 */
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.CatsApplication;
using DalleMex.Presentation;

namespace DalleMex.Game
{
    public class TutorialModel : GameModel, ITutorialModel
    {
        /// <summary>
        /// IntroSquad and IntroFightHeroes stay null when Start returns early because
        /// GameSettings.Game is false.
        /// </summary>
        public Squad IntroSquad { get; private set; }

        public List<IHeroDataReadOnly> IntroFightHeroes { get; private set; }

        public IHeroDataReadOnly IntroFightHeroToEquip { get; private set; }


        private readonly TutorialSessionModel _tutorialSessionModel;


        public TutorialModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new TutorialEnvelope();

            gameContext.RegisterEnvelope("tutorial", typeof(TutorialEnvelope));

            _tutorialSessionModel = new TutorialSessionModel();
            gameContext.RegisterSessionModel("tutorial", _tutorialSessionModel);
        }

        public override void Start()
        {
            base.Start();

            if (!_gameContext.GameSettings.Game)
            {
                return;
            }

            // Only the first definition row is used. The heroes and weapons lists are paired by
            // index.
            IntroFightDefData introFightDef = _gameContext.DefinitionsModel.IntroFightDefModel.GetDefinitions()[0];
            string[] heroes = introFightDef.player_heroes.Split(new char[] { ',' });
            string[] weapons = introFightDef.weapons.Split(new char[] { ',' });
            // A count mismatch is only logged, and Start goes on.
            if (heroes.Length != weapons.Length)
            {
                Log.Error("TutorialModel IntroFight different count of heroes and weapons for player");
            }

            // Fixed layout with slot Ids 1 to 9 at positions 0 to 8. Ids 1 and 3 are disabled, Id
            // 2 is the leader, Id 5 takes a friend hero, and the rest are basic hero slots.
            List<SquadSlotDefinition> squadSlotsDefinitions = new List<SquadSlotDefinition>();
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 1,
                Position = 0,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Disabled
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 2,
                Position = 1,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Leader
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 3,
                Position = 2,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Disabled
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 4,
                Position = 3,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Basic
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 5,
                Position = 4,
                SquadHeroType = SquadHeroType.FriendHero,
                SquadSlotType = SquadSlotType.Basic
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 6,
                Position = 5,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Basic
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 7,
                Position = 6,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Basic
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 8,
                Position = 7,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Basic
            });
            squadSlotsDefinitions.Add(new SquadSlotDefinition{
                Id = 9,
                Position = 8,
                SquadHeroType = SquadHeroType.Hero,
                SquadSlotType = SquadSlotType.Basic
            });

            IntroSquad = new Squad(squadSlotsDefinitions);
            IntroFightHeroes = new List<IHeroDataReadOnly>();

            for (int i = 0; i < heroes.Length; i++)
            {
                // Empty hero entries are skipped but i still advances, so each hero keeps its list
                // position. For "a,,b", a is added with slot Id 1 and b with slot Id 3.
                string heroId = heroes[i];
                string weaponId = weapons[i];
                if (string.IsNullOrEmpty(heroId))
                {
                    continue;
                }

                WeaponDefData weaponDef = _gameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(weaponId);
                // Instance ids come from the shared static counters in Presentation.FightUtils.
                // The post-increment takes the current value and advances the counter, so each
                // weapon and hero created here gets a new id.
                WeaponSessionData weaponSessionData = new WeaponSessionData
                {
                    DefId = weaponDef.def_id,
                    InstId = Presentation.FightUtils.WEAPON_INSTANCE_ID++,
                    Level = introFightDef.weapons_level
                };
                WeaponData weaponData = _gameContext.WeaponModel.CreateEnemyWeaponData(weaponDef, weaponSessionData, true) as WeaponData;
                HeroDefData heroData = _gameContext.DefinitionsModel.HeroDefModel.GetDefinition(heroId);
                HeroSessionData heroSessionData = new HeroSessionData
                {
                    DefId = heroData.def_id,
                    Level = introFightDef.player_heroes_level,
                    InstId = Presentation.FightUtils.HERO_INSTANCE_ID++,
                    IsAdvanceNeeded = true
                };

                // Stars above the hero's base stars become EvolveLevel. player_heroes_stars 5 on a
                // 3-star hero gives 2, while equal or lower stars leave EvolveLevel at its
                // default.
                int starLevel = introFightDef.player_heroes_stars;

                if (starLevel > heroData.stars)
                {
                    heroSessionData.EvolveLevel = starLevel - heroData.stars;
                }

                IHeroDataReadOnly heroDataReadOnly = _gameContext.HeroModelReadOnly.CreateHeroDataWithWeapon(heroData, heroSessionData, weaponData);
                IntroFightHeroes.Add(heroDataReadOnly);

                // The hero named by hero_in_pool stays out of the squad and is exposed as
                // IntroFightHeroToEquip. Every created hero, that one included, is listed in
                // IntroFightHeroes.
                if (introFightDef.hero_in_pool == heroId)
                {
                    IntroFightHeroToEquip = heroDataReadOnly;
                }
                else
                {
                    IntroSquad.Add(heroDataReadOnly, i + 1);
                }
            }
        }

        public bool IsGroupEnabled(string groupName)
        {
            return _tutorialSessionModel.GetData().EnabledGroups.Contains(groupName);
        }

        /// <summary>
        /// EnabledGroups is a list, not a set, so enabling a name twice stores it twice.
        /// SetGroupDisabled's Remove drops only the first copy, and IsGroupEnabled stays true until
        /// every copy is gone.
        /// </summary>
        public void SetGroupEnabled(string groupName)
        {
            _tutorialSessionModel.GetData().EnabledGroups.Add(groupName);
        }

        public void SetGroupDisabled(string groupName)
        {
            _tutorialSessionModel.GetData().EnabledGroups.Remove(groupName);
        }

        /// <summary>
        /// Returns the stored list itself, so edits by the caller change session state.
        /// </summary>
        public List<string> GetEnabledGroups()
        {
            return _tutorialSessionModel.GetData().EnabledGroups;
        }
    }
}
