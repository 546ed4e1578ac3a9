/*
 * Base class for all commands here. Execute calls the subclass's ExecuteInputData, attaches the
 * drained event log to the output, and then saves the models locally. The save runs even when the
 * result is null.
 */
using System;
using Newtonsoft.Json;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Game
{
    public class GameCommand : ICommand<GameContext>
    {
        public virtual ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            // Subclasses override this. Calling it on the base type throws.
            throw new NotSupportedException();
        }

        public Common.ICommandOutputData Execute(GameContext context, Common.ICommandInputData inputData)
        {
            // A null result, or one not derived from CommandOutputData, skips the event handling.
            // The logger is then not drained and its entries stay for the next command.
            CommandOutputData commandOutputData = ExecuteInputData(context, inputData) as CommandOutputData;

            if (commandOutputData != null)
            {
                // For the start-data command the log is still drained, so those entries are
                // dropped, but no events are returned.
                if (inputData.GetCommandName() == "player:set_start_data")
                {
                    context.EventsLogger.ClearAndReturnLog();
                    commandOutputData.Events = null;
                }
                else
                {
                    commandOutputData.Events = context.EventsLogger.ClearAndReturnLog();
                }
                
            }
            context.ModelsDeviceStore.SaveToLocalStore();
            return commandOutputData;
        }
        
    }
}
