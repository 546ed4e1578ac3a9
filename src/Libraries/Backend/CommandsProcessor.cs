/*
 * Turns command input and output into a CommandData record named by the input, then hands it to
 * the backend facade with the send-asap flag passed through.
 */
using DalleMex.Common;

namespace DalleMex.Libraries.Backend
{
	public class CommandsProcessor : INetworkCommandProcessor
	{
		private readonly IBackendFacade _backend;

		public CommandsProcessor(IBackendFacade backend)
		{
			_backend = backend;
		}

		public virtual void Process(ICommandInputData inputData, ICommandOutputData outputData, bool sendAsap = false)
		{
			// Null input is dropped and nothing is sent.
			if (null != inputData)
			{
				var commandData = new CommandData();
				commandData.SetData(inputData, outputData);
				commandData.Command = inputData.GetCommandName();
				_backend.SendCommand(commandData, sendAsap);
			}
		}
	}
}
