/*
 * Claims a friend gift by granting one fixed currency reward. The input is not cast or read, so
 * every claim adds the same reward.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ClaimFriendGiftCommandInputData : ICommandInputData
    {
        public int FriendId;
        public string GetCommandName()
        {
            return "friends:claim_gift";
        }
    }
    
    public class ClaimFriendGiftCommandOutputData : CommandOutputData
    {
        public ClaimFriendGiftCommandOutputData()
        {
        }
    }
    
    public class ClaimFriendGiftCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            ClaimFriendGiftCommandOutputData commandOutputData = new ClaimFriendGiftCommandOutputData();

            // The reward is fixed in code: currency type id 12, amount 1, added with a second
            // argument of 1.
            gameContext.RewardsModel.Add(new Reward()
            {
                    RewardType = RewardType.Currencies,
                    TypeId = 12,
                    Amount = 1,
            }, 1);

            return commandOutputData;
        }        
    }
}
