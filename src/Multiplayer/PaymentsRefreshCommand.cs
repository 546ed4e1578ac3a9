/*
 * Handles a payments refresh by logging it and calling OnNewPayments on the context's
 * PaymentsGetter. inputData is unused.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
	public class PaymentsRefreshCommand : IBackendCommand<MultiplayerContext>
	{
		public void Execute(MultiplayerContext context, ICommandData inputData)
		{
			Log.Debug("PaymentsRefreshCommand");

            context.PaymentsGetter.OnNewPayments();
		}
	}
}
