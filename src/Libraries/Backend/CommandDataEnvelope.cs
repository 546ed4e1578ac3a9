/*
 * Envelope for a received command; the attribute passes "Command" to the converter, so that
 * property's value selects the subtype to create.
 */
using Newtonsoft.Json;

namespace DalleMex.Libraries.Backend
{
    [JsonConverter(typeof(CommandDataConverter), "Command")]
    public class CommandDataEnvelope
    {
        public CommandDataEnvelope()
        {
        }

        public virtual string Command { get; set; }

        public virtual ICommandData CommandData { get; set; }
    }
}
