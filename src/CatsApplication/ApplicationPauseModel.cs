/*
 * Decides on each resume whether to restart the application, restarting when a pause lasted more
 * than three minutes. Every resume also raises an ApplicationUnpausedEvent carrying the measured
 * pause length. A NoResetartRequestedEvent turns the restart check off for the next resume only.
 * That suppression lapses if the pause starts more than five seconds after the request.
 */
using System;
using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    public partial class ApplicationPauseModel
    {
        public ApplicationPauseModel(EventAggregator eventAggregator)
        {
            _restartOnResume = true;
            _eventAggregator = eventAggregator;

            _eventAggregator.Register<ApplicationPauseModel.NoResetartRequestedEvent>(OnNoRestartRequested);
        }

        private void OnNoRestartRequested(NoResetartRequestedEvent evt)
        {
            _restartOnResume = false;
            _noRestartRequestedTime = DateTime.UtcNow;
        }

        public void OnApplicationPaused()
        {
            _pauseTime = DateTime.UtcNow;
            if (!_restartOnResume)
            {
                // Example: with a request at 10:00:00 and a pause at 10:00:07, 7 s is greater than
                // 5, so the restart check is switched back on.
                if ((_pauseTime - _noRestartRequestedTime).TotalSeconds > 5)
                {
                    _restartOnResume = true;
                }
                
            }
        }

        public void OnApplicationResumed()
        {
            var pauseDuration = DateTime.UtcNow - _pauseTime;
            _eventAggregator.Trigger(new ApplicationUnpausedEvent()
            {
                Duration = pauseDuration
            });
            if (_restartOnResume)
            {

                if (pauseDuration.TotalMinutes > 3)
                {
                    ApplicationRestart.Restart();
                }
            }
            else
            {
                // The suppression is used up here, so the resume after this one checks the
                // duration again.
                _restartOnResume = true;
            }
        }

        public struct ApplicationUnpausedEvent : IEvent
        {
            public TimeSpan Duration;
        }

        private DateTime _pauseTime;
        private DateTime _noRestartRequestedTime;
        private readonly EventAggregator _eventAggregator;
        private bool _restartOnResume;
    }
}
