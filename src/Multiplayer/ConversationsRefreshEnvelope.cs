/*
 * Envelope for the conversations refresh command. Command returns the static name, CommandData
 * exposes Data, and [JsonIgnore] keeps Data out of Newtonsoft serialization.
 */
using Newtonsoft.Json;
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class ConversationsRefreshEnvelope : CommandDataEnvelope
    {
        public static string Name { get { return "conversations:refresh"; } }

        [JsonIgnore]
        public ConversationsRefreshData Data { get; set; }
        public override ICommandData CommandData { get { return Data; } }
        public override string Command { get { return Name; } }
    }
}
