/*
 * Grants dungeon rewards sent in the input. The IsDouble flag picks the second argument to
 * RewardsModel.Add: 2 when set, 1 otherwise.
 */
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimDungeonRewardsInput : ICommandInputData
    {
        public List<Reward> Rewards;
        public bool IsDouble;
        
        public string GetCommandName()
        {
            return "dungeon:claim_rewards";
        }
    }
    
    public class ClaimDungeonRewardsOutput : CommandOutputData
    {
        public ClaimDungeonRewardsOutput()
        {
        }
    }
    
	public class ClaimDungeonRewardsCommand : GameCommand 
	{
		public override ICommandOutputData  ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
		{
			ClaimDungeonRewardsInput claimDungeonRewardsInput = (ClaimDungeonRewardsInput)actionData;
			ClaimDungeonRewardsOutput commandOutputData = new ClaimDungeonRewardsOutput();

			// For example, a claim with IsDouble true passes the same reward list with 2. With
			// IsDouble false, the same list is passed with 1.
			if (claimDungeonRewardsInput.IsDouble)
			{
				gameContext.RewardsModel.Add(claimDungeonRewardsInput.Rewards, 2);
			}
			else
			{
				gameContext.RewardsModel.Add(claimDungeonRewardsInput.Rewards, 1);
			}
			

			return commandOutputData;
		}

	}
}
