/*
 * Command that resets the campaign for the player's whole RawPrestige balance and grants the reset
 * reward from GetResetReward(false). It needs a positive balance and a current stage of at least
 * min_stage_to_reset; otherwise it returns null and changes nothing.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
    public struct CampaignStageResetInput : ICommandInputData
    {
        public string GetCommandName()
        {
            return "campaign:reset";
        }
    }
    
    public class CampaignStageResetCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CommandOutputData outputData = null;

            Reward reset = gameContext.CampaignModel.GetResetReward(false);
            
            var cost = gameContext.CurrencyModel.GetCurrencyAmount(GameCurrency.RawPrestige);
            var minReachedStage = gameContext.DefinitionsModel.ConstantDefModel.Constants.min_stage_to_reset;
            
            // Example: with min_stage_to_reset at 50, stage 49 returns null and nothing is paid,
            // while stage 50 pays the full balance.
            if(cost > 0 && gameContext.CampaignModel.CurrentStage >= minReachedStage)
            {
                // hardcoded
                gameContext.PriceModel.Pay(new Price
                {
                    Id = 8,
                    Type = PriceType.Currencies,
                    Amount = cost
                });
                
                gameContext.RewardsModel.Add(reset, 1);
                gameContext.CampaignModel.ResetCampaign(true);
                gameContext.PlayerStatsModel.TimeTravels++;
                
                outputData = new CommandOutputData();
            }

            return outputData;
        }
    }
}
