/*
 * Base class for game models. The constructor registers the instance with the GameContext, and
 * subclasses override the empty lifecycle hooks for session load, start, event registration and
 * tick. Dispose unregisters events.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    public class GameModel : ITickable, IDisposable
    {
        protected readonly GameContext _gameContext;

        protected EventAggregator EventAggregator => _gameContext.EventAggregator;
        public ProgressModelEnvelope _progressModelEnvelope { get; protected set; }

        protected GameModel(GameContext gameContext)
        {
            _gameContext = gameContext;
            // Registration happens in the base constructor, before a subclass constructor body has
            // assigned its own fields.
            _gameContext.RegisterGameModel(this);
        }

        protected void SaveLogEvent(IEventLog logEvent)
        {
            // Log events are not written here; they are wrapped in a save request and published on
            // the context's aggregator.
            EventAggregator.Trigger(new EventsLogger.SaveLogRequestedEvent { LogEvent = logEvent });
        }

        public virtual void LoadSessionData() { }
        public virtual void Start() { }
        public virtual void RegisterEvents() { }
        public virtual void UnregisterEvents() { }
        public virtual void Tick() { }

        public virtual void Dispose()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Returns null, not an empty list, unless a subclass overrides it.
        /// </summary>
        public virtual List<string> GetAssetsToPreload() { return null; }
    }
}
