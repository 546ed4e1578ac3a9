using System.Collections.Generic;

namespace DalleMex.Common
{
    /// <summary>
    /// What a command that ran gives back: the events it logged.
    /// </summary>
    public interface ICommandOutputData
    {
        List<IEventLog> Events { get; }
    }
}
