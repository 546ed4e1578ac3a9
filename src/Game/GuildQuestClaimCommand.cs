/*
 * Grants the reward for one guild quest. The quest definition gives the reward type, the reward id
 * and the amount. The reward type string is converted to the RewardType enum, and that enum plus
 * the reward id are resolved to the reward model's type id. A Reward built from these values is
 * granted with a second argument of 1.
 */
using System;
using DalleMex.Common;
using Shared.Utils;

namespace DalleMex.Game
{
    public struct GuildQuestClaimCommandInputData : ICommandInputData
    {
        public int GuildId;
        public int QuestId;
        public string GetCommandName()
        {
            return "guild:claim_quest";
        }
    }
    
    public class GuildQuestClaimCommandOutputData : CommandOutputData
    {
        public GuildQuestClaimCommandOutputData()
        {
        }
    }
    
    public class GuildQuestClaimCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            GuildQuestClaimCommandInputData guildQuestClaimCommandInputData = (GuildQuestClaimCommandInputData)actionData;
            GuildQuestClaimCommandOutputData commandOutputData = new GuildQuestClaimCommandOutputData();

            GuildQuestDefData guildQuestDefData = gameContext.DefinitionsModel.GuildQuestsDefModel.GetDefinition(guildQuestClaimCommandInputData.QuestId, false, true);
            // The enum conversion is used only to resolve the type id. The Reward keeps the
            // definition's raw reward_type in its Type field.
            int rewardTypeId = gameContext.RewardsModel.GetRewardDefId(ExtensionMethods.ToEnum<RewardType>(guildQuestDefData.reward_type), guildQuestDefData.reward_id);

            Reward reward = new Reward() 
            {
                Type = guildQuestDefData.reward_type,
                Amount = guildQuestDefData.reward_amount,
                TypeId = rewardTypeId
            };
            
            // Only the QuestId from the input is used to find the reward.
            gameContext.RewardsModel.Add(reward, 1);
            
            return commandOutputData;
        }
    }
}
