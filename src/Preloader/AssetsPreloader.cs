/*
 * Collects sprite ids through LoadSprite, then Load raises one SpriteRequestedEvent per id and
 * listens for SpriteLoadedEvent replies. Each reply marks its id as loaded, and IsWorking stays
 * true until every requested id has replied. At that point the request set is cleared and the
 * listener is removed. Tick does nothing.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;

namespace DalleMex.Preloader
{
    public class AssetsPreloader : ILoader, ITickable
    {
        public struct SpriteLoadedEvent:IEvent
        {
            public string Id;
        }

        private bool isWorking;
        /// <summary>
        /// Maps each requested sprite id to whether its SpriteLoadedEvent has arrived.
        /// </summary>
        private readonly Dictionary<string, bool> _requests;
        private readonly EventAggregator _eventAggregator;

        public AssetsPreloader(EventAggregator eventAggregator)
        {
            _requests = new Dictionary<string, bool>();
            _eventAggregator = eventAggregator;
        }

        public bool IsWorking()
        {
            return isWorking;
        }

        public void Load()
        {
            // A Load call made while a batch is still in flight is ignored, so the same batch
            // cannot be requested twice.
            if (isWorking)
            {
                return;
            }
            Log.Debug("PreLoading: start load assets");
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.LoadAssets, false);
            if (_requests.Count > 0)
            {
                isWorking = true;
                _eventAggregator.Register<SpriteLoadedEvent>(OnSpriteLoaded);
                // Iterates over a copy because a loaded reply raised during Trigger sets
                // _requests[id] = true, and changing the dictionary while enumerating it would
                // throw.
                foreach (KeyValuePair<string, bool> kvp in new List<KeyValuePair<string, bool>>(_requests))
                {
                    _eventAggregator.Trigger(new SpriteRequestedEvent {Id = kvp.Key});
                }
            }
            else
            {
                isWorking = false;
            }
        }

        private void OnSpriteLoaded(SpriteLoadedEvent evt)
        {
            // Replies for ids that were never requested change nothing, but they still lead to the
            // completeness check.
            if (_requests.ContainsKey(evt.Id))
            {
                _requests[evt.Id] = true;
            }

            if (IsAllLoaded())
            {
                // Clearing makes the next Load start from an empty set, so sprites added later
                // form a new batch.
                _requests.Clear();
                _eventAggregator.Unregister<SpriteLoadedEvent>(OnSpriteLoaded);
                isWorking = false;
                Log.Debug("PreLoading: assets loaded");
            }
        }

        /// <summary>
        /// As a side effect, stops the asset load timer when it returns true. For example, {a:
        /// true, b: false} returns false and leaves the timer running.
        /// </summary>
        private bool IsAllLoaded()
        {
            foreach (KeyValuePair<string, bool> kvp in _requests)
            {
                if (!kvp.Value)
                {
                    return false;
                }
            }
            LoadTimeTracker.StopCounting(LoadStep.LoadAssets);
            return true;
        }

        public void LoadSprite(string sprite)
        {
            if (string.IsNullOrEmpty(sprite))
            {
                return;
            }
            // Null or empty ids and duplicates are skipped, so each sprite is requested once per
            // batch.
            if (!_requests.ContainsKey(sprite))
            {
                _requests.Add(sprite, false);
            }
        }

        public void Tick()
        {
        }
    }
}
