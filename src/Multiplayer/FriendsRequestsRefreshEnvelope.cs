/*
 * Envelope for the friend-requests refresh command. Command returns the static Name and
 * CommandData exposes Data, which [JsonIgnore] keeps out of Newtonsoft serialization.
 */
using Newtonsoft.Json;
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRequestsRefreshEnvelope : CommandDataEnvelope
    {
        public static string Name { get { return "friends:refresh_requests"; } }

        [JsonIgnore]
        public FriendsRequestsRefreshData Data { get; set; }
        public override ICommandData CommandData { get { return Data; } }
        public override string Command { get { return Name; } }
    }
}
