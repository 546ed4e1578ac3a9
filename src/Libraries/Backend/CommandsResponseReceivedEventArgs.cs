/*
 * Carries a parsed command response together with the raw response text it came from.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    public class CommandsResponseReceivedEventArgs : EventArgs
    {
        public CommandResponseData Response;
        public string ResponseData;
    }
}
