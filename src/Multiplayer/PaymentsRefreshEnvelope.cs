/*
 * Envelope for the payments refresh command. Command returns the static Name, and CommandData
 * exposes Data, which [JsonIgnore] hides from Newtonsoft.
 */
using Newtonsoft.Json;
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
	public class PaymentsRefreshEnvelope : CommandDataEnvelope
	{
		public static string Name { get { return "payments:refresh"; } }

		[JsonIgnore]
		public PaymentsRefreshData Data { get; set; }
		public override ICommandData CommandData { get { return Data; } }
		public override string Command { get { return Name; } }
	}
}
