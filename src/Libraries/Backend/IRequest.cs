using System;

namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// One HTTP request; its answer reaches the response handlers.
    /// </summary>
    public interface IRequest : IDisposable
    {
        void AddOnResponseHandler(EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler);

        void RemoveOnResponseHandler(EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler);

        void Send(RequestData data);
    }
}
