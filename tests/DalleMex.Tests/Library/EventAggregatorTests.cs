/*
 * Tests the EventAggregator: handlers for a struct event get the triggered value, run by priority,
 * and can be one-shot or removed; each handler logs to _calls.
 */
using System.Collections.Generic;
using DalleMex.Common;
using Xunit;

namespace DalleMex.Tests.Library
{
    public class EventAggregatorTests
    {
        private struct ScoredEvent : IEvent
        {
            public int Score;
        }

        private struct PingEvent : IEvent
        {
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with an empty aggregator
        /// and an empty call list.
        /// </summary>
        private readonly EventAggregator _events = new EventAggregator();
        private readonly List<string> _calls = new List<string>();

        private void Low(ScoredEvent e) => _calls.Add("low " + e.Score);
        private void Normal(ScoredEvent e) => _calls.Add("normal " + e.Score);
        private void High(ScoredEvent e) => _calls.Add("high " + e.Score);
        private void Ping(PingEvent e) => _calls.Add("ping");

        [Fact]
        public void HandlersRunByPriorityWithTheStructPayload()
        {
            _events.Register<ScoredEvent>(Low, HandlerPriority.Low);
            _events.Register<ScoredEvent>(Normal, HandlerPriority.NORMAL);
            _events.Register<ScoredEvent>(High, HandlerPriority.HIGH);

            _events.Trigger(new ScoredEvent { Score = 7 });

            // The handlers were registered Low, NORMAL, HIGH, so the reversed log comes from the
            // priorities and not from the registration order.
            Assert.Equal(new[] { "high 7", "normal 7", "low 7" }, _calls);
        }

        [Fact]
        public void RegisterOnceRunsOnceAndUnregisterStopsAHandler()
        {
            _events.RegisterOnce<PingEvent>(Ping);
            _events.Register<ScoredEvent>(Normal);

            // There are two triggers, one by Type and one generic, but only one "ping" is logged:
            // the once-handler is gone after the first trigger.
            _events.Trigger(typeof(PingEvent));
            _events.Trigger<PingEvent>();
            _events.Unregister<ScoredEvent>(Normal);
            _events.Trigger(new ScoredEvent { Score = 1 });

            Assert.Equal(new[] { "ping" }, _calls);
        }
    }
}
