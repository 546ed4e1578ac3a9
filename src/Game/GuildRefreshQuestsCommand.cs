/*
 * Pays for a refresh of guild quests. The price amount comes from the guild definition with id 1
 * and is paid in currency id 2. The input is not read, and the output is empty.
 */
using System;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct GuildRefreshQuestsCommandInputData : ICommandInputData
    {
        public int GuildId;
        public string GetCommandName()
        {
            return "guild:refresh_questa";
        }
    }
    
    public class GuildRefreshQuestsCommandOutputData : CommandOutputData
    {
        public GuildRefreshQuestsCommandOutputData()
        {
        }
    }
    
    public class GuildRefreshQuestsCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            GuildRefreshQuestsCommandOutputData commandOutputData = new GuildRefreshQuestsCommandOutputData();
            
            // The definition id is fixed at 1, so every refresh uses the same
            // refresh_quests_price.
            GuildRowDefData guildRowDefData = gameContext.DefinitionsModel.GuildDefModel.GetDefinition(1, false, true);

            // The price is paid directly, with no CheckAmount before it.
            gameContext.PriceModel.Pay(new Price()
            {
                Type = PriceType.Currencies,
                Id = 2,
                Amount = guildRowDefData.refresh_quests_price
            });

            return commandOutputData;
        }
    }
}
