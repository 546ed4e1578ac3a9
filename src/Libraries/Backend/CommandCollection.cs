/*
 * Serializable batch of commands with its own id and time; the constructor starts it with an empty
 * list rather than null.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class CommandCollection
    {
        public int Id;
        public DateTime Time;
        public List<CommandData> Commands;

        public CommandCollection()
        {
            Commands = new List<CommandData>();
        }
    }
}
