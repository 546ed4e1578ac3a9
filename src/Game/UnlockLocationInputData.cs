/*
 * Defines a payload holding only a LoopId under the tutorial:unlock_location command name.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct UnlockLocationInputData : ICommandInputData
    {
        public int LoopId;
        public string GetCommandName()
        {
            return "tutorial:unlock_location";
        }
    }
}
