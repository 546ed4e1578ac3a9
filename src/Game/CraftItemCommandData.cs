/*
 * Holds only the input and output shapes for item crafting. The input names an item definition and
 * a long amount.
 */
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct CraftItemCommandInputData : ICommandInputData
    {
        public int ItemDefId;
        public long Amount;
        public string GetCommandName()
        {
            return "item:craft";
        }
    }
    
    public class CraftItemCommandOutputData : CommandOutputData
    {
        public CraftItemCommandOutputData()
        {
        }
    }
}
