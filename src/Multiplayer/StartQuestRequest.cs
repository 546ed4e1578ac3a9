/*
 * Input for the "guild:start_quest" post command: the quest id plus a list of QuestSquadSlot
 * entries for the squad. The request class adds nothing to BackendRequest.
 */
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;
using System;
using System.Collections.Generic;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class StartQuestInput : IPostCommandInputData
    {
        public int QuestId;
        public List<QuestSquadSlot> Squad;
        public string GetCommandName()
        {
            return "guild:start_quest";
        }
    }

    public class StartQuestPostRequest : CatsApplication.BackendRequest
    {
    }
}
