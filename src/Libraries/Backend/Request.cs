/*
 * Base for the HTTP request types. It holds the URL, a coroutine starter and a header table that
 * subclasses fill on each send, and it passes responses to handlers registered through
 * AddOnResponseHandler. The handler list mirrors the event subscriptions, so Dispose can remove
 * each handler that was added. Send does nothing here, and each request type overrides it.
 */
using System.Collections.Generic;

namespace DalleMex.Libraries.Backend
{
    public class Request : IRequest
    {
        protected string _url { get; }
        protected readonly ICoroutineStarter _coroutineStarter;
        protected readonly Dictionary<string, string> _headers;

        private readonly List<System.EventHandler<RequestRespondedEventArgs>> _handlers;

        protected event System.EventHandler<RequestRespondedEventArgs> RequestResponded;

        protected Request(ICoroutineStarter coroutineStarter, string url)
        {
            _url = url;
            _coroutineStarter = coroutineStarter;
            _headers = new Dictionary<string, string>();
            _handlers = new List<System.EventHandler<RequestRespondedEventArgs>>();
        }

        protected void AddHeader(string name, string value)
        {
            // A repeated header name replaces the earlier value, so the last value given wins.
            if (_headers.ContainsKey(name))
            {
                _headers[name] = value;
            }
            else
            {
                _headers.Add(name, value);
            }
        }

        public void AddOnResponseHandler(System.EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler)
        {
            // A handler that is already registered is not added again, so it runs once per
            // response.
            if(!_handlers.Contains(onRequestRespondedHandler))
            {
                _handlers.Add(onRequestRespondedHandler);
                RequestResponded += onRequestRespondedHandler;
            }
        }

        public void RemoveOnResponseHandler(System.EventHandler<RequestRespondedEventArgs> onRequestRespondedHandler)
        {
            if (_handlers.Contains(onRequestRespondedHandler))
            {
                _handlers.Remove(onRequestRespondedHandler);
                RequestResponded -= onRequestRespondedHandler;
            }
        }

        public virtual void Send(RequestData data)
        {
        }

        protected void InvokeRequestRespondedEvent(string text, long responseCode, string error)
        {
            // If no handlers are registered, the response is dropped.
            RequestResponded?.Invoke(this, new RequestRespondedEventArgs { ResponseData = text, ResponseCode = responseCode, Error = error });
        }

        public void Dispose()
        {
            // Only handlers recorded in the list are unsubscribed, and the list is then emptied.
            foreach (System.EventHandler<RequestRespondedEventArgs> handler in _handlers)
            {
                RequestResponded -= handler;
            }
            _handlers.Clear();
        }
    }
}
