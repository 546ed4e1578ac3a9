/*
 * Defines the payload and command for claiming tower rewards. The command adds the Rewards list
 * through the rewards model with a multiplier chosen from IsDouble and returns an empty output.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimTowerRewardsInput : ICommandInputData
    {
        public List<Reward> Rewards;
        public bool IsDouble;

        public string GetCommandName()
        {
            return "tower:claim_rewards";
        }
    }

    public class ClaimTowerRewardsOutput : CommandOutputData
    {
    }

    public class ClaimTowerRewardsCommand : GameCommand
    {
        public ClaimTowerRewardsCommand()
        {
        }

        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            var commandInputData = (ClaimTowerRewardsInput)actionData;
            var commandOutputData = new ClaimTowerRewardsOutput();

            // IsDouble true passes 2 and false passes 1; the list itself is not scaled here.
            gameContext.RewardsModel.Add(commandInputData.Rewards, commandInputData.IsDouble ? 2 : 1);

            return commandOutputData;
        }
    }
}
