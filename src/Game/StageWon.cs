/*
 * Command for a won stage. It adds the rewards from the input, counts a boss kill when the current
 * stage is a boss stage, counts a victory, and then lets the campaign model handle the win.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignStageWonInput : ICommandInputData
    {
        public List<Reward> Rewards;

        public string GetCommandName()
        {
            return "campaign:win_stage";
        }
    }

    public class CampaignStageWonCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var inputData = (CampaignStageWonInput)actionData;
            gameContext.CampaignModel.AddRewards(inputData.Rewards);

            // player stats
            if (gameContext.CampaignModel.IsBossStage(gameContext.CampaignModel.CurrentStage))
            {
                gameContext.PlayerStatsModel.BossKills++;
            }

            gameContext.PlayerStatsModel.TotalVictories++;
            gameContext.CampaignModel.OnStageWon();
            return new CommandOutputData();
        }
    }
}
