/*
 * Base class for one backend request type, set up by BackendRequestsModel, which creates it and
 * calls Inject before any send. SendPostCommand passes the data to the facade with the caller's
 * handler or, if none is given, ResponseCallback. ResponseCallback and SendGetRequest do nothing
 * unless overridden.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System;
using DalleMex.SQLite;

namespace DalleMex.CatsApplication
{
    public class BackendRequest
    {
        protected IBackendFacade _backend;
        protected EventAggregator _eventAggregator;

        public void Inject(IBackendFacade backend, EventAggregator eventAggregator)
        {
            _backend = backend;
            _eventAggregator = eventAggregator;
        }

        public virtual void SendPostCommand(IPostCommandInputData data = null, System.EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null)
        {            
            // Needs Inject to have run first, or _backend is null here.
            _backend.SendApiPostCommand(data, onPostCommandRespondedHandler ?? ResponseCallback);
        }

        protected virtual void ResponseCallback(object sender, PostCommandRespondedEventArgs e)
        {
        }

        public virtual void SendGetRequest(int id = 0)
        {
        }
    }
}
