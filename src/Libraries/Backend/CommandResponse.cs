/*
 * Serializable reply that holds only a status flag.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class CommandResponse
    {
        public bool Status;

        public CommandResponse()
        {
        }
    }
}
