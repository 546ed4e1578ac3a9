/*
 * Assigns the squad slots sent in the input to the campaign model and returns an empty output.
 */
using Newtonsoft.Json;
using DalleMex.Common;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DalleMex.Game
{    
    public struct SetCampaignSquadInput : ICommandInputData
    {
        public SquadSlotData[] SquadSlots;
        public string GetCommandName()
        {
            return "campaign:assign_squad";
        }
    }
    
    public class SetCampaignSquadOutput : CommandOutputData
    {
        public SetCampaignSquadOutput()
        {
        }
    }

    public class SetCampaignSquadCommand : GameCommand
    {
        public override ICommandOutputData ExecuteInputData(GameContext gameContext, ICommandInputData actionData)
        {
            SetCampaignSquadInput setCampaignSquadInput = (SetCampaignSquadInput) actionData;
            SetCampaignSquadOutput output = new SetCampaignSquadOutput();

            // The slot array is passed through unchanged, so any layout rules are left to
            // CampaignModel.ApplySquad.
            gameContext.CampaignModel.ApplySquad(setCampaignSquadInput.SquadSlots);
            return output;
        }
    }
}
