/*
 * The typed callback that EventAggregator stores and calls for one event type.
 */
namespace DalleMex.Common
{
    public delegate void EventHandler<in T>(T evt) where T : IEvent;
}
