/*
 * Plain pair holding a command's input data and its debug output data.
 */
using DalleMex.Common;

namespace DalleMex.Libraries.Backend
{
    public class CommandParameters
    {
        public ICommandInputData Data;
        public ICommandOutputData DebugData;
    }
}
