/*
 * Grants the player one copy of a randomly chosen item definition. The command reads the full
 * definition list, picks an index uniformly and adds one unit of that definition's id to the item
 * model.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalleMex.Common;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DalleMex.Game
{
    public struct AddRandomItemCommandInputData : ICommandInputData
    {
        public string GetCommandName()
        {
            return "items:add_random";
        }
    }
    
    public class AddRandomItemCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            CommandOutputData commandOutputData = new CommandOutputData();
            List<ItemDefData> itemsDef = gameContext.DefinitionsModel.ItemDefModel.GetDefinitions();

            // Unity's integer Range excludes the upper bound, so with 5 definitions the index is 0
            // to 4. The list must hold at least one definition for the indexing below to succeed.
            int randomIndex = UnityEngine.Random.Range(0, itemsDef.Count);
            ItemDefData itemDefData = itemsDef[randomIndex];
            
            gameContext.ItemModel.AddAmount(itemDefData.def_id, 1);

            return commandOutputData;
        }

    }
}
