namespace DalleMex.Common
{
    /// <summary>
    /// One entry of a command's event log, sent with the command to the backend.
    /// </summary>
    public interface IEventLog
    {
        string EventName { get; }
    }
}
