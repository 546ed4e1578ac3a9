/*
 * Keeps one instance of each registered BackendRequest subclass, keyed by its exact type, and
 * routes typed send calls to it. AddRequestToMap creates the instance and injects the shared
 * backend facade and event aggregator into it. A send for a type that was never registered only
 * logs an error and sends nothing.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using System;
using System.Collections.Generic;
using UnityEngine;
using DalleMex.SQLite;

namespace DalleMex.CatsApplication
{
    public class BackendRequestsModel
    {
        private readonly Dictionary<Type, BackendRequest> _map;
        private readonly IBackendFacade _backend;
        private readonly EventAggregator _eventAggregator;

        public BackendRequestsModel(IBackendFacade backend, EventAggregator eventAggregator)
        {
            _map = new Dictionary<Type, BackendRequest>();
            _backend = backend;
            _eventAggregator = eventAggregator;
        }

        public void AddRequestToMap<T>() where T : BackendRequest, new()
        {
            T backendRequest = new T();
            backendRequest.Inject(_backend, _eventAggregator);
            // Dictionary.Add throws ArgumentException if the same type is registered twice.
            _map.Add(typeof(T), backendRequest);
        }

        public void SendPostCommand<T>(IPostCommandInputData data = null, System.EventHandler<PostCommandRespondedEventArgs> onPostCommandRespondedHandler = null) where T : BackendRequest
        {
            var type = typeof(T);
            // The lookup uses the exact type, so SendPostCommand<BackendRequest> misses a request
            // registered under a subclass and only logs an error.
            if (_map.ContainsKey(type))
            {
                _map[type].SendPostCommand(data, onPostCommandRespondedHandler);
            }
            else
            {
                Debug.LogError("Unknown post command: " + type);
            }
        }
        
        public void SendGetRequest<T>(int id = 0) where T : BackendRequest
        {
            var type = typeof(T);
            if (_map.ContainsKey(type))
            {
                _map[type].SendGetRequest(id);
            }
            else
            {
                Debug.LogError("Unknown get request: " + type);
            }
        }
    }
}
