/*
 * Claims a tower chest. The command adds the payload's Rewards once and then raises the tower's
 * max stage by one, so every claim advances the stored max stage.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimTowerChestRewardsInput : ICommandInputData
    {
        public List<Reward> Rewards;

        public string GetCommandName()
        {
            return "tower:claim_chest_rewards";
        }
    }

    public class ClaimTowerChestRewardsOutput : CommandOutputData
    {
    }

    public class ClaimTowerChestRewardsCommand : GameCommand
    {
        public ClaimTowerChestRewardsCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (ClaimTowerChestRewardsInput)actionData;
            var commandOutputData = new ClaimTowerChestRewardsOutput();

            gameContext.RewardsModel.Add(commandInputData.Rewards, 1);

            // The new value is derived from the current one: a max stage of 7 becomes 8, and each
            // further run adds one more.
            gameContext.TowerModel.SetMaxStage(gameContext.TowerModel.GetMaxStage() + 1);

            return commandOutputData;
        }
    }
}
