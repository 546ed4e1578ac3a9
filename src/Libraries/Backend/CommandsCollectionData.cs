/*
 * A received batch: an id, the command envelopes and a done flag.
 */
namespace DalleMex.Libraries.Backend
{
    public class CommandsCollectionData
    {
        public int Id;

        public CommandDataEnvelope[] Commands { get; set; }

        public bool Done;
    }
}
