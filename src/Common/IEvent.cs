namespace DalleMex.Common
{
    /// <summary>
    /// Marker of everything sent through an EventAggregator. Events are structs.
    /// </summary>
    public interface IEvent
    {
    }
}
