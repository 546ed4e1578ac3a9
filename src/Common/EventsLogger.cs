/*
 * Collects IEventLog entries raised as SaveLogRequestedEvent on a supplied EventAggregator and
 * hands them out in batches. Dispose unregisters the handler.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Common
{
    public class EventsLogger : IDisposable
    {
        
        private List<IEventLog> _eventLogs;
        private readonly EventAggregator _eventAggregator;
        
        public struct SaveLogRequestedEvent : IEvent
        {
            public IEventLog LogEvent;
        }
        
        public EventsLogger(EventAggregator eventAggregator)
        {
            _eventLogs = new List<IEventLog>();

            _eventAggregator = eventAggregator;
            _eventAggregator.Register<SaveLogRequestedEvent>(OnSaveLogRequested, HandlerPriority.Normal, false);
        }

        private void OnSaveLogRequested(SaveLogRequestedEvent evt)
        {
            // Entries are kept in arrival order, and duplicates are kept too.
            _eventLogs.Add(evt.LogEvent);
        }

        public List<IEventLog> ClearAndReturnLog()
        {
            // Swaps in a fresh list, so the caller owns the returned entries and events raised
            // afterwards land only in the new list.
            List<IEventLog> returnLogList = _eventLogs;
            _eventLogs = new List<IEventLog>();
            return returnLogList;
        }
        
        public void Dispose()
        {
            if (_eventAggregator == null)
            {
                return;
            }
            _eventAggregator.Unregister<SaveLogRequestedEvent>(OnSaveLogRequested);
        }
    }
}
