/*
 * Drives a prepared offline game through campaign, dungeon and tower inputs with run.Process.
 * After each step it checks model state, currency balances and the saved form of the models.
 * OfflineGameRun.Rich() provides the game, which starts at campaign stage 5. Each test ends by
 * asserting that no exceptions were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Game;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    public class CampaignCommandTests
    {
        private static readonly List<Reward> Gold100 = new List<Reward> { Reward.GetCurrencyReward(GameCurrency.Gold, 100) };

        [Fact]
        public void CampaignStagesLootAndResets()
        {
            using (var run = OfflineGameRun.Rich())
            {
                CampaignModel campaign = run.Game.CampaignModel;
                HeroData wizard = run.Heroes("wizard")[0];
                // The wizard is placed in squad slot 8 before any stage is played.
                run.Process(new SetCampaignSquadInput { SquadSlots = new[] { new SquadSlotData { DefId = 8, HeroInstId = wizard.InstId } } });
                Assert.True(campaign.IsHeroInSquad(wizard.InstId));

                Assert.Equal(5, campaign.CurrentStage);
                run.Process(new CampaignStageStartInput());
                // A win returns non-empty results, advances the stage from 5 to 6 and counts one
                // victory.
                Assert.NotEmpty(run.Process(new CampaignStageWonInput { Rewards = Gold100 }));
                Assert.Equal(6, campaign.CurrentStage);
                Assert.Equal(1, run.Game.PlayerStatsModel.TotalVictories);
                run.Process(new CampaignStageLostInput());
                // A loss moves the stage back from 6 to 5.
                Assert.Equal(5, campaign.CurrentStage);
                run.Process(new CampaignAddLootInput { Rewards = Gold100 });
                // 100 gold from the win plus the 100 gold of loot.
                Assert.Equal(200, campaign.GetRewards().Sum(r => r.Amount));

                long gold = run.Currency(GameCurrency.Gold);
                run.Process(new ClaimCampaignRewardsInput { Rewards = campaign.GetRewards().ToList() });
                Assert.Empty(campaign.GetRewards());
                Assert.Equal(gold + 200, run.Currency(GameCurrency.Gold));
                // The double claim pays the stored previous rewards, whatever list it carries, and only once.
                run.Process(new DoubleClaimCampaignRewardsInput { Rewards = new List<Reward> { Reward.GetCurrencyReward(GameCurrency.Gold, 5000) } });
                Assert.Equal(gold + 400, run.Currency(GameCurrency.Gold));
                Assert.Empty(campaign.GetPrevRewards());
                run.Process(new DoubleClaimCampaignRewardsInput { Rewards = Gold100 });
                Assert.Equal(gold + 400, run.Currency(GameCurrency.Gold));

                // Winning stage 10 counts as a boss kill.
                run.Process(new CampaignSetStageInput { Stage = 10 });
                run.Process(new CampaignStageWonInput { Rewards = new List<Reward>() });
                Assert.Equal(1, run.Game.PlayerStatsModel.BossKills);
                run.Process(new CampaignSetStageInput { Stage = 9 });
                // Starting the boss stage from stage 9 moves the campaign to stage 10.
                run.Process(new CampaignStartBossStageInput());
                Assert.Equal(10, campaign.CurrentStage);

                // A reset returns non-null, sends the stage back to 1, empties RawPrestige, leaves
                // 50 Prestige and starts the free-reset cooldown.
                Assert.NotNull(run.Process(new CampaignStageResetInput()));
                Assert.Equal(1, campaign.CurrentStage);
                Assert.Equal(0, run.Currency(GameCurrency.RawPrestige));
                Assert.Equal(50, run.Currency(GameCurrency.Prestige));
                Assert.True(campaign.SecondsToFreeReset() > 0);
                run.Process(new SkipResetCooldownInput());
                Assert.Equal(0, campaign.SecondsToFreeReset());
                // With the cooldown skipped and no RawPrestige, a double reset gives null.
                Assert.Null(run.Process(new CampaignStageDoubleResetInput()));
                run.Process(new ClaimCampaignRewardsInput { Rewards = new List<Reward> { Reward.GetCurrencyReward(GameCurrency.RawPrestige, 10) } });
                long gems = run.Currency(GameCurrency.Gem);
                // Once 10 RawPrestige has been claimed, the double reset succeeds: those 10 are
                // added to Prestige and 100 Gem is spent.
                Assert.NotNull(run.Process(new CampaignStageDoubleResetInput()));
                Assert.Equal(50 + 10, run.Currency(GameCurrency.Prestige));
                Assert.Equal(gems - 100, run.Currency(GameCurrency.Gem));
                // The saved campaign model also holds stage 1.
                Assert.Equal(1, (int) run.SavedModel("campaign")["Stage"]);
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void DungeonAndTowerFightsAndClaims()
        {
            using (var run = OfflineGameRun.Rich())
            {
                var squad = new[] { new SquadSlotData { DefId = 8, HeroInstId = run.Heroes("healer")[0].InstId } };
                // The dungeon fight stores the chosen squad in the saved dungeon model.
                run.Process(new DungeonFightInput { SquadSlotsData = squad, FightCount = 1, StageDefId = 1 });
                Assert.Equal(run.Heroes("healer")[0].InstId, (int) run.SavedModel("dungeon")["SquadSlots"][0]["HeroInstId"]);
                long gold = run.Currency(GameCurrency.Gold);
                // With IsDouble set, 100 gold is paid twice.
                run.Process(new ClaimDungeonRewardsInput { Rewards = Gold100, IsDouble = true });
                Assert.Equal(gold + 200, run.Currency(GameCurrency.Gold));

                // The tower fight stores its squad in the saved tower model in the same way.
                run.Process(new TowerFightInput { SquadSlotsData = squad });
                Assert.Equal(run.Heroes("healer")[0].InstId, (int) run.SavedModel("tower")["SquadSlots"][0]["HeroInstId"]);
                run.Process(new ClaimTowerRewardsInput { Rewards = Gold100 });
                Assert.Equal(gold + 300, run.Currency(GameCurrency.Gold));
                // By this point the tower's max stage is 2, both in the model and in its saved
                // form.
                run.Process(new ClaimTowerChestRewardsInput { Rewards = Gold100 });
                Assert.Equal(2, run.Game.TowerModel.GetMaxStage());
                Assert.Equal(2, (int) run.SavedModel("tower")["MaxStage"]);
                Assert.Empty(run.Exceptions);
            }
        }
    }
}
