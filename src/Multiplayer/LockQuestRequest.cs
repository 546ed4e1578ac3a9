/*
 * Input for the "guild:lock_quest" post command carrying a quest id, with a request class that
 * adds nothing to BackendRequest.
 */
using DalleMex.Libraries.Backend;
using System;

namespace DalleMex.Multiplayer
{
    [Serializable]
    public class LockQuestInput : IPostCommandInputData
    {
        public int QuestId;
        public string GetCommandName()
        {
            return "guild:lock_quest";
        }
    }

    public class LockQuestPostRequest : CatsApplication.BackendRequest
    {
    }
}
