/*
 * Command envelope for the "friends:refresh" command; it exposes Data as the command payload,
 * while JsonIgnore keeps Data out of the envelope's own JSON.
 */
using Newtonsoft.Json;
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRefreshEnvelope : CommandDataEnvelope
    {
        public static string Name => "friends:refresh";

        [JsonIgnore]
        public FriendsRefreshData Data { get; set; }

        public override ICommandData CommandData => Data;

        public override string Command => Name;
    }
}
