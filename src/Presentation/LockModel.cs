/*
 * Applies lock and unlock requests to buttons identified by scene and name, including buttons that
 * do not exist yet. If ButtonElement.Get finds the button, the request is applied directly.
 * Otherwise a lock is remembered in a scene-then-name map and replayed when a
 * ButtonElementCreatedEvent reports that button. The handlers are registered in the constructor.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Presentation;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class LockModel : PixelModel<PresentationContext>
    {
        /// <summary>
        /// Outer key is the scene, inner key the button name; at most one remembered lock exists
        /// per pair, and the latest request replaces an earlier one.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, LockMemory>> _lockStatuses = new Dictionary<string, Dictionary<string, LockMemory>>();

        public LockModel()
        {
            Context.EventAggregator.Register<LockButtonRequestedEvent>(OnLockButtonRequested);
            Context.EventAggregator.Register<UnlockButtonRequestedEvent>(OnUnlockButtonRequested);
            Context.EventAggregator.Register<ButtonElementCreatedEvent>(OnButtonElementCreated);
        }

        private void OnLockButtonRequested(LockButtonRequestedEvent evt)
        {
            ButtonElement element = ButtonElement.Get(evt.Scene, evt.Name);
            
            if (element != null)
            {
                element.Lock(evt.Reason, evt.IsLockIconVisible, null);
            }
            else
            {
                RememberLock(new LockMemory
                {
                    IsLockIconVisible = evt.IsLockIconVisible,
                    Name = evt.Name,
                    Reason = evt.Reason,
                    Scene = evt.Scene
                });
            }
        }
        
        private void OnUnlockButtonRequested(UnlockButtonRequestedEvent evt) {
            ButtonElement element = ButtonElement.Get(evt.Scene, evt.Name);
            
            if (element != null)
            {
                element.Unlock();
            }
            else
            {
                // An unlock for a missing button only erases a remembered lock; nothing is stored,
                // so a later creation simply gets no lock.
                RememberUnlock(evt.Scene, evt.Name);
            }
        }

        private void RememberUnlock(string scene, string name)
        {
            if(_lockStatuses.ContainsKey(scene) && _lockStatuses[scene].ContainsKey(name))
            {
                _lockStatuses[scene].Remove(name);
            }
        }

        private void RememberLock(LockMemory lockMemory)
        {
            if (!_lockStatuses.ContainsKey(lockMemory.Scene))
            {
                _lockStatuses.Add(lockMemory.Scene, new Dictionary<string, LockMemory>());
            }

            _lockStatuses[lockMemory.Scene][lockMemory.Name] = lockMemory;
        }

        private void OnButtonElementCreated(ButtonElementCreatedEvent evt)
        {
            if (_lockStatuses.ContainsKey(evt.Scene) && _lockStatuses[evt.Scene].ContainsKey(evt.Name))
            {
                // The button is looked up again because the event carries only scene and name; if
                // it is still not found, nothing happens.
                ButtonElement element = ButtonElement.Get(evt.Scene, evt.Name);
                if (element != null)
                {
                    LockMemory lockMemory = _lockStatuses[evt.Scene][evt.Name];
                    // The remembered entry stays in the map after it is applied, so a button
                    // created again with the same scene and name is locked again.
                    element.Lock(lockMemory.Reason, lockMemory.IsLockIconVisible, null);
                }
            }
        }

        private struct LockMemory
        {
            public string Name;
            public string Scene;
            public bool IsLockIconVisible;
            public string Reason;
        }
    }
}
