/*
 * Command that resets the campaign in exchange for the player's whole RawPrestige balance plus a
 * separate double-reset price, and grants the reset reward from GetResetReward(true). It returns
 * null and changes nothing when the balance is 0 or less or the price cannot be paid. Unlike the
 * plain reset, it checks no minimum stage.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CampaignStageDoubleResetInput : ICommandInputData
    {
        public string GetCommandName()
        {
            return "campaign:reset_double";
        }
    }
    
    public class CampaignStageDoubleResetCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CommandOutputData outputData = null;
            
            // The reward is computed before the checks, even if the reset is then refused.
            Reward reset = gameContext.CampaignModel.GetResetReward(true);
            
            var cost = gameContext.CurrencyModel.GetCurrencyAmount(GameCurrency.RawPrestige);

            if(cost > 0)
            {
                var doubleResetPrice = gameContext.CampaignModel.GetDoubleResetPrice();
                if (gameContext.PriceModel.CheckAmount(doubleResetPrice))
                {
                    // Both payments are made before the reward is added and the campaign is reset.
                    gameContext.PriceModel.Pay(doubleResetPrice);
                    // hardcoded
                    gameContext.PriceModel.Pay(new Price
                    {
                        Id = 8,
                        Type = PriceType.Currencies,
                        Amount = cost
                    });
                    gameContext.RewardsModel.Add(reset, 1);
                    gameContext.CampaignModel.ResetCampaign(false);
                    gameContext.PlayerStatsModel.TimeTravels++;
                    outputData = new CommandOutputData();    
                }
            }

            return outputData;
        }
    }
}
