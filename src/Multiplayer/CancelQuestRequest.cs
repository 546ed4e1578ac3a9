/*
 * Input for the "guild:cancel_quest" post command carrying a quest id, with a request class that
 * adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class CancelQuestInput : IPostCommandInputData
    {
        public int QuestId;
        public string GetCommandName()
        {
            return "guild:cancel_quest";
        }
    }

    public class CancelQuestPostRequest : CatsApplication.BackendRequest
    {
    }
}
