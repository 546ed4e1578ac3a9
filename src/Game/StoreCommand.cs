/*
 * Command that asks the models parser for a progress envelope, puts it into the input's data field
 * and returns an empty output.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
    /// <summary>
    /// A class, unlike the other inputs: the cast in StoreCommand yields the caller's own object,
    /// so the envelope written there reaches the caller, whereas an unboxed struct would be a copy.
    /// </summary>
    public class StoreCommandInputData : ICommandInputData
    {
        public ModelsEnvelope data;

        public string GetCommandName()
        {
            return "BasicStore:store";
        }
    }

    public class StoreCommandOutputData : CommandOutputData
    {
    }

    public class StoreCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {

            StoreCommandInputData inputData = (StoreCommandInputData)actionData;
            StoreCommandOutputData outputData = new StoreCommandOutputData();
            // The envelope goes into the input, which is what is sent; the returned output stays
            // empty.
            inputData.data = gameContext.GameModelsParser.GetProgressEnvelope();
            return outputData;
        }
    }
}
