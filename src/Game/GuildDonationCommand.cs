/*
 * Handles a guild donation by paying the Price held on the input value. The output is empty.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct GuildDonationCommandInputData : ICommandInputData
    {
        public int GuildId;
        public bool IsTen;
        /// <summary>
        /// JsonIgnore keeps Price out of the serialized command, so it is present only on the input
        /// value built in-process.
        /// </summary>
        [JsonIgnore]
        public Price Price;
        public string GetCommandName()
        {
            return "guild:donation";
        }
    }
    
    public class GuildDonationCommandOutputData : CommandOutputData
    {
        public GuildDonationCommandOutputData()
        {
        }
    }
    
    public class GuildDonationCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            GuildDonationCommandInputData guildDonationCommandInputData = (GuildDonationCommandInputData)actionData;
            GuildDonationCommandOutputData commandOutputData = new GuildDonationCommandOutputData();
            
            // The price is paid as given, with no amount check before it.
            gameContext.PriceModel.Pay(guildDonationCommandInputData.Price);
            

            return commandOutputData;
        }
    }
}
