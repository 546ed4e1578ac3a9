/*
 * Bridges the backend's initial data load to the EventAggregator. Init must supply the aggregator
 * and backend before Process, which subscribes to the backend's three events and starts
 * LoadInitialData. Each data chunk and each failure is republished as an event struct. Completion
 * stops the load timer, detaches the handlers and triggers the all-loaded event, and Dispose
 * detaches the handlers if the load never completes.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.Preloader
{
    public partial class LoadProgressFromBackend : IDisposable
    {
        EventAggregator _eventAggregator;
        IBackendFacade _backend;

        public void Init(EventAggregator EventAggregator, IBackendFacade backend)
        {
            _eventAggregator = EventAggregator;
            _backend = backend;
        }

        public void Process()
        {
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.LoadProgress);
            Log.Debug("LoadProgressFromBackend: start load progress");

            // Handlers are attached before LoadInitialData so that events raised during that call
            // are not missed.
            _backend.DataLoaded += OnLoaded;
            _backend.AllDataLoaded += OnAllLoaded;
            _backend.DataLoadFailed += OnDataLoadFailed;

            _backend.LoadInitialData();
        }

        void OnAllLoaded(object sender, AllDataLoadedEventArgs e)
        {
            LoadTimeTracker.StopCounting(LoadStep.LoadProgress);
            Log.Debug("LoadProgressFromBackend: progress loaded");

            _backend.DataLoaded -= OnLoaded;
            _backend.AllDataLoaded -= OnAllLoaded;
            _backend.DataLoadFailed -= OnDataLoadFailed;

            // This event is triggered by its type rather than with an instance, unlike the other
            // two.
            _eventAggregator.Trigger(typeof(OnAllLoadedEvent));
        }

        /// <summary>
        /// A failure leaves the handlers attached, so the backend can still report data or
        /// completion afterwards.
        /// </summary>
        void OnDataLoadFailed(object sender, DataLoadFailedEventArgs e)
        {
            _eventAggregator.Trigger(new OnLoadFailedEvent
            {
                Error = e.Error.Message,
                Hash = e.Error.Hash
            });
        }

        void OnLoaded(object sender, DataLoadedEventArgs e)
        {
            Log.Debug("Loaded data: " + e.Data);
            _eventAggregator.Trigger(new OnLoadedEvent { Data = e.Data });
        }

        public void Dispose()
        {
            _backend.DataLoaded -= OnLoaded;
            _backend.AllDataLoaded -= OnAllLoaded;
            _backend.DataLoadFailed -= OnDataLoadFailed;
        }

        public struct OnLoadedEvent : IEvent
        {
            public string Data;
        }

        public struct OnLoadFailedEvent : IEvent
        {
            public string Error;
            public string Hash;
        }
    }
}
