/*
 * Estimates the server clock by taking the last time received from the backend and adding the real
 * seconds elapsed since that sync, as read from Unity's realtimeSinceStartup.
 */
using System;
using UnityEngine;

namespace DalleMex.Libraries.Backend
{
    public class BackendTime
    {
        private float _lastSyncTime;
        private float _currentTime;
        private DateTime _timeFromBackend;
        /// <summary>
        /// -1 never equals a frame count, so the first GetTime always reads the clock.
        /// </summary>
        private int _lastRefreshFrame = -1;

        public BackendTime()
        {
        }

        public void SyncTime(DateTime time)
        {
            _timeFromBackend = time;
            _currentTime = Time.realtimeSinceStartup;
            _lastSyncTime = _currentTime;
        }

        public DateTime GetTime()
        {
            // The clock is read at most once per frame, so every call within one frame returns the
            // same value. For example, a sync at realtime 100.0 to time T gives T plus 3.5 seconds
            // in a frame that reads 103.5.
            RefreshCurrentTime();
            
            float timeSinceLastSync = _currentTime - _lastSyncTime;
            return _timeFromBackend.AddSeconds(timeSinceLastSync);
        }

        private void RefreshCurrentTime()
        {
            if (_lastRefreshFrame == Time.frameCount)
            {
                return;
            }

            _lastRefreshFrame = Time.frameCount;
            _currentTime = Time.realtimeSinceStartup;
        }
    }
}
