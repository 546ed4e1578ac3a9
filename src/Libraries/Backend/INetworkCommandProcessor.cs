using DalleMex.Common;

namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// Passes a command that ran on the client on to the backend.
    /// </summary>
    public interface INetworkCommandProcessor
    {
        void Process(ICommandInputData inputData, ICommandOutputData outputData, bool sendAsap = false);
    }
}
