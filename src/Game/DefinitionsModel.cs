/*
 * Holds one definition model per kind of game data, including heroes, currencies, items, weapons,
 * dungeons, gacha, markets, guilds and texts, and registers each model with a storage under a
 * string key. Models registered through definitionStorage are keyed by DefinitionId enum names.
 * The two hero disassemble models go to a separate tablesStorage keyed by TableName names.
 * DefinitionsToDownload returns every DefinitionId name, so that list follows the enum rather than
 * the registrations made here. OnStart passes the game context to the campaign, dungeon and tower
 * models only.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class DefinitionsModel
    {
        /// <summary>
        /// Fields with inline initialisers are created before the constructor body runs, so every
        /// model except the three assigned in the constructor already exists when registration
        /// starts.
        /// </summary>
        public readonly LoopsDefModel LoopsDefModel = new LoopsDefModel();
        /// <summary>
        /// Assigned in the constructor because it is given this DefinitionsModel; ItemDefModel and
        /// WeaponsDefModel follow the same pattern.
        /// </summary>
        public readonly HeroDefModel HeroDefModel;
        /// <summary>
        /// Also read by DefinitionTransformer, which looks up currencies by string id to get their
        /// numeric def_id.
        /// </summary>
        public readonly CurrencyDefModel CurrencyDefModel = new CurrencyDefModel();
        /// <summary>
        /// Plain DefModel fields pair a list wrapper type with its row type, while fields such as
        /// CurrencyDefModel or LoopsDefModel use their own model classes.
        /// </summary>
        public readonly DefModel<StartsDefData, StartDefData> StartDefModel = new DefModel<StartsDefData, StartDefData>();
        public readonly DefModel<TutorialsDefData, TutorialDefData> TutorialDefModel = new DefModel<TutorialsDefData, TutorialDefData>();
        public readonly DefModel<IntroFightsDefData, IntroFightDefData> IntroFightDefModel = new DefModel<IntroFightsDefData, IntroFightDefData>();
        public readonly ItemDefModel ItemDefModel;
        public readonly SkillsDefModel SkillsDefModel = new SkillsDefModel();
        public readonly BuffsDefModel BuffsDefModel = new BuffsDefModel();
        public readonly DefModel<StatsDefData, StatDefData> StatsDefModel = new DefModel<StatsDefData, StatDefData>();
        public readonly StatWeightsDefModel StatWeightsDefModel = new StatWeightsDefModel();
        public readonly DefModel<ShardsDefData, ShardDefData> ShardsDefModel = new DefModel<ShardsDefData, ShardDefData>();
        public readonly WeaponsDefModel WeaponsDefModel;
        public readonly DefModel<WeaponLevelsDefData, WeaponLevelDefData> WeaponLevelsDefModel = new DefModel<WeaponLevelsDefData, WeaponLevelDefData>();
        public readonly DefModel<WeaponsRandomDefData, WeaponRandomDefData> WeaponsRandomDefModel = new DefModel<WeaponsRandomDefData, WeaponRandomDefData>();
        /// <summary>
        /// CampaignDefModel, DungeonDefModel and TowerDefModel are the models OnStart passes the
        /// game context to.
        /// </summary>
        public readonly CampaignDefModel CampaignDefModel = new CampaignDefModel();
        /// <summary>
        /// Besides dungeon rows, this model also holds a fixed nine-slot squad layout, kept apart
        /// from SquadsDefModel.
        /// </summary>
        public readonly DungeonDefModel DungeonDefModel = new DungeonDefModel();
        /// <summary>
        /// Supplies the schedule that picks which dungeon row is current for a given day, week
        /// parity and moment.
        /// </summary>
        public readonly DungeonTimesDefModel DungeonTimesDefModel = new DungeonTimesDefModel();
        public readonly TowerDefModel TowerDefModel = new TowerDefModel();
        public readonly DefModel<SquadsDefData, SquadDefData> SquadsDefModel = new DefModel<SquadsDefData, SquadDefData>();
        public readonly DefModel<FightsOffsetsDefData, FightsOffsetDefData> FightsOffsetDefModel = new DefModel<FightsOffsetsDefData, FightsOffsetDefData>();
        public readonly FightPositionDefModel FightPositionDefModel = new FightPositionDefModel();
        public readonly ConstantDefModel ConstantDefModel = new ConstantDefModel();
        /// <summary>
        /// Gacha data spans three models, one each for gacha rows, their chance rows and their hero
        /// rows, and each is registered under its own key.
        /// </summary>
        public readonly DefModel<GachasDefData, GachaDefData> GachaDefModel = new DefModel<GachasDefData, GachaDefData>();
        public readonly DefModel<GachaChancesDefData, GachaChanceDefData> GachaChancesDefModel = new DefModel<GachaChancesDefData, GachaChanceDefData>();
        public readonly DefModel<GachaHeroesDefData, GachaHeroDefData> GachaHeroesDefModel = new DefModel<GachaHeroesDefData, GachaHeroDefData>();
        public readonly DefModel<MarketsDefData, MarketDefData> MarketsDefModel = new DefModel<MarketsDefData, MarketDefData>();
        public readonly MarketRewardsDefModel MarketRewardsDefModel = new MarketRewardsDefModel();
        public readonly OffersDefModel OffersDefModel = new OffersDefModel();
        public readonly ProductsDefModel ProductsDefModel = new ProductsDefModel();
        public readonly ElementDefModel ElementDefModel = new ElementDefModel();
        public readonly DefModel<PlayerLevelsDefData, PlayerLevelDefData> PlayerLevelDefModel = new DefModel<PlayerLevelsDefData, PlayerLevelDefData>();
        /// <summary>
        /// The warrior, mage, support and ranger level models share the row type LevelDefData and
        /// differ only in their wrapper type and registration key.
        /// </summary>
        public readonly DefModel<WarriorLevelsDefData, LevelDefData> WarriorLevelsDefModel = new DefModel<WarriorLevelsDefData, LevelDefData>();
        public readonly DefModel<MageLevelsDefData, LevelDefData> MageLevelsDefModel = new DefModel<MageLevelsDefData, LevelDefData>();
        public readonly DefModel<SupportLevelsDefData, LevelDefData> SupportLevelsDefModel = new DefModel<SupportLevelsDefData, LevelDefData>();
        public readonly DefModel<RangerLevelsDefData, LevelDefData> RangerLevelsDefModel = new DefModel<RangerLevelsDefData, LevelDefData>();
        public readonly DefModel<HeroesUpgradeCostData, HeroUpgradeCostData> HeroUpgradeCostDefModel = new DefModel<HeroesUpgradeCostData, HeroUpgradeCostData>();

        /// <summary>
        /// Registered under the keys Advancing and Evolving, which differ from the field names.
        /// </summary>
        public readonly HeroAdvancingDefModel HeroAdvancingDefModel = new HeroAdvancingDefModel();
        public readonly HeroEvolvingDefModel HeroEvolvingDefModel = new HeroEvolvingDefModel();
        /// <summary>
        /// Plain disassemble rewards, registered under DisassembleReward; the bonus rewards keyed
        /// by star count are registered separately by DefinitionTransformer.
        /// </summary>
        public readonly DefModel<DisassembleRewardsDefData, DisassembleRewardDefData> DisassembleRewardDefModel = new DefModel<DisassembleRewardsDefData, DisassembleRewardDefData>();
        public readonly DefModel<AppMailsDefData, AppMailDefData> AppMailsDefModel = new DefModel<AppMailsDefData, AppMailDefData>();
        public readonly PlayerIconsDefModel PlayerIconsDefModel = new PlayerIconsDefModel();
        public readonly DefModel<PlayerStatsDefData, PlayerStatDefData> PlayerStatsDefModel = new DefModel<PlayerStatsDefData, PlayerStatDefData>();
        /// <summary>
        /// Guild data spans these five models plus GuildEmblemsDefModel, each under its own
        /// DefinitionId key.
        /// </summary>
        public readonly DefModel<GuildDefData, GuildRowDefData> GuildDefModel = new DefModel<GuildDefData, GuildRowDefData>();
        public readonly DefModel<GuildLevelsDefData, GuildLevelDefData> GuildLevelDefModel = new DefModel<GuildLevelsDefData, GuildLevelDefData>();
        public readonly DefModel<GuildRolesDefData, GuildRoleDefData> GuildRolesDefModel = new DefModel<GuildRolesDefData, GuildRoleDefData>();
        public readonly DefModel<GuildDonationsDefData, GuildDonationDefData> GuildDonationDefModel = new DefModel<GuildDonationsDefData, GuildDonationDefData>();
        public readonly DefModel<GuildQuestsDefData, GuildQuestDefData> GuildQuestsDefModel = new DefModel<GuildQuestsDefData, GuildQuestDefData>();
        public readonly GuildEmblemDefModel GuildEmblemsDefModel = new GuildEmblemDefModel();
        public readonly DefModel<FightTextsDefData, FightTextDefData> FightTextsDefModel = new DefModel<FightTextsDefData, FightTextDefData>();
        public readonly DefModel<UITextsDefData, UITextDefData> UITextsDefModel = new DefModel<UITextsDefData, UITextDefData>();
        public readonly DefModel<TestsDefData, TestDefData> TestDefModel = new DefModel<TestsDefData, TestDefData>();
        /// <summary>
        /// Not filled through definitionStorage: DefinitionTransformer loads it through
        /// LoadFromList with rows built from DisassembleBonusReward data, with currency string ids
        /// already turned into numeric ids.
        /// </summary>
        public readonly DefModel<HeroDissasembleBonusDefinitions, HeroDissasembleBonusDefinition> HeroDisassembleBonusDefinitions = new DefModel<HeroDissasembleBonusDefinitions, HeroDissasembleBonusDefinition>();
        /// <summary>
        /// Registered only with tablesStorage, under hero_disassemble.
        /// </summary>
        public readonly DefModel<HeroDissasembleDefinitions, HeroDissasembleDefinition> HeroDissasembleDefinitions =  new DefModel<HeroDissasembleDefinitions, HeroDissasembleDefinition>();

        /// <summary>
        /// definitionStorage receives the models keyed by DefinitionId names, and tablesStorage
        /// receives the two hero disassemble models keyed by TableName names.
        /// </summary>
        public DefinitionsModel(DefinitionStorage definitionStorage, DefinitionStorage tablesStorage)
        {
            // Created here rather than inline because a field initialiser cannot refer to this;
            // every inline field is already set by the time these constructors see this instance.
            HeroDefModel = new HeroDefModel(this);
            ItemDefModel = new ItemDefModel(this);
            WeaponsDefModel = new WeaponsDefModel(this);
            
            // Both table models are given a wrapper with null Data and are then registered with
            // tablesStorage under keys from TableName rather than DefinitionId.
            HeroDisassembleBonusDefinitions.SetData(new HeroDissasembleBonusDefinitions { Data = null});
            HeroDissasembleDefinitions.SetData(new HeroDissasembleDefinitions { Data = null});
            tablesStorage.AddModel(TableName.hero_disassemble.ToString(), HeroDissasembleDefinitions);
            // This is the same model object that DefinitionTransformer later fills with
            // LoadFromList.
            tablesStorage.AddModel(TableName.hero_disassemble_bonus.ToString(), HeroDisassembleBonusDefinitions);
            
            // Each key is the enum member's name as text, so renaming a DefinitionId member
            // changes the key the storage uses for that model.
            definitionStorage.AddModel(DefinitionId.Loops.ToString(), LoopsDefModel);
            definitionStorage.AddModel(DefinitionId.Heroes.ToString(), HeroDefModel);
            definitionStorage.AddModel(DefinitionId.Currencies.ToString(), CurrencyDefModel);
            definitionStorage.AddModel(DefinitionId.Start.ToString(), StartDefModel);
            definitionStorage.AddModel(DefinitionId.Items.ToString(), ItemDefModel);
            definitionStorage.AddModel(DefinitionId.Shards.ToString(), ShardsDefModel);
            definitionStorage.AddModel(DefinitionId.Weapons.ToString(), WeaponsDefModel);
            definitionStorage.AddModel(DefinitionId.WeaponLevels.ToString(), WeaponLevelsDefModel);
            definitionStorage.AddModel(DefinitionId.WeaponsRandom.ToString(), WeaponsRandomDefModel);
            definitionStorage.AddModel(DefinitionId.Tutorials.ToString(), TutorialDefModel);
            definitionStorage.AddModel(DefinitionId.IntroFight.ToString(), IntroFightDefModel);
            definitionStorage.AddModel(DefinitionId.Campaign.ToString(), CampaignDefModel);
            definitionStorage.AddModel(DefinitionId.Dungeon.ToString(), DungeonDefModel);
            definitionStorage.AddModel(DefinitionId.DungeonTimes.ToString(), DungeonTimesDefModel);
            definitionStorage.AddModel(DefinitionId.Tower.ToString(), TowerDefModel);
            definitionStorage.AddModel(DefinitionId.Squads.ToString(), SquadsDefModel);
            definitionStorage.AddModel(DefinitionId.Skills.ToString(), SkillsDefModel);
            definitionStorage.AddModel(DefinitionId.Buffs.ToString(), BuffsDefModel);
            definitionStorage.AddModel(DefinitionId.Stats.ToString(), StatsDefModel);
            definitionStorage.AddModel(DefinitionId.StatWeights.ToString(), StatWeightsDefModel);
            definitionStorage.AddModel(DefinitionId.FightsOffsets.ToString(), FightsOffsetDefModel);
            definitionStorage.AddModel(DefinitionId.FightPositions.ToString(), FightPositionDefModel);
            definitionStorage.AddModel(DefinitionId.Constants.ToString(), ConstantDefModel);
            definitionStorage.AddModel(DefinitionId.Gacha.ToString(), GachaDefModel);
            definitionStorage.AddModel(DefinitionId.GachaChances.ToString(), GachaChancesDefModel);
            definitionStorage.AddModel(DefinitionId.GachaHeroes.ToString(), GachaHeroesDefModel);
            definitionStorage.AddModel(DefinitionId.Markets.ToString(), MarketsDefModel);
            definitionStorage.AddModel(DefinitionId.MarketRewards.ToString(), MarketRewardsDefModel);
            definitionStorage.AddModel(DefinitionId.Offers.ToString(), OffersDefModel);
            definitionStorage.AddModel(DefinitionId.Products.ToString(), ProductsDefModel);
            definitionStorage.AddModel(DefinitionId.WarriorLevels.ToString(), WarriorLevelsDefModel);
            definitionStorage.AddModel(DefinitionId.MageLevels.ToString(), MageLevelsDefModel);
            definitionStorage.AddModel(DefinitionId.SupportLevels.ToString(), SupportLevelsDefModel);
            definitionStorage.AddModel(DefinitionId.RangerLevels.ToString(), RangerLevelsDefModel);
            definitionStorage.AddModel(DefinitionId.HeroUpgradeCost.ToString(), HeroUpgradeCostDefModel);
            definitionStorage.AddModel(DefinitionId.Advancing.ToString(), HeroAdvancingDefModel);
            definitionStorage.AddModel(DefinitionId.Evolving.ToString(), HeroEvolvingDefModel);
            definitionStorage.AddModel(DefinitionId.Elements.ToString(), ElementDefModel);
            definitionStorage.AddModel(DefinitionId.PlayerLevel.ToString(), PlayerLevelDefModel);
            definitionStorage.AddModel(DefinitionId.DisassembleReward.ToString(), DisassembleRewardDefModel);
            definitionStorage.AddModel(DefinitionId.AppMails.ToString(), AppMailsDefModel);
            definitionStorage.AddModel(DefinitionId.PlayerIcons.ToString(), PlayerIconsDefModel);
            definitionStorage.AddModel(DefinitionId.PlayerStats.ToString(), PlayerStatsDefModel);
            definitionStorage.AddModel(DefinitionId.Guild.ToString(), GuildDefModel);
            definitionStorage.AddModel(DefinitionId.GuildLevel.ToString(), GuildLevelDefModel);
            definitionStorage.AddModel(DefinitionId.GuildDonation.ToString(), GuildDonationDefModel);
            definitionStorage.AddModel(DefinitionId.GuildQuests.ToString(), GuildQuestsDefModel);
            definitionStorage.AddModel(DefinitionId.GuildRoles.ToString(), GuildRolesDefModel);
            definitionStorage.AddModel(DefinitionId.GuildEmblems.ToString(), GuildEmblemsDefModel);
            definitionStorage.AddModel(DefinitionId.FightTexts.ToString(), FightTextsDefModel);
            definitionStorage.AddModel(DefinitionId.UITexts.ToString(), UITextsDefModel);
            definitionStorage.AddModel(DefinitionId.Test.ToString(), TestDefModel);
        }

        /// <summary>
        /// Same array source as DefinitionsToDownloadStatic, exposed for callers that hold an
        /// instance.
        /// </summary>
        public string[] DefinitionsToDownload
        {
            get { return DefinitionsToDownloadStatic; }
        }

        /// <summary>
        /// Returns every DefinitionId name, ordered by enum value, as a new array on each read;
        /// this includes names registered elsewhere, such as DisassembleBonusReward in
        /// DefinitionTransformer, so it does not depend on which AddModel calls run here.
        /// </summary>
        public static string[] DefinitionsToDownloadStatic
        {
            get 
            {
                return System.Enum.GetNames(typeof(DefinitionId));
            }
        }

        /// <summary>
        /// DungeonDefModel in turn calls OnStart on each of its loaded dungeon rows.
        /// </summary>
        public void OnStart(GameContext gameContext)
        {
            CampaignDefModel.OnStart(gameContext);
            DungeonDefModel.OnStart(gameContext);
            TowerDefModel.OnStart(gameContext);
        }
    }
}
