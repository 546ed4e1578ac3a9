/*
 * A Tick-driven model. Once started, it sends a heartbeat command about every 30 seconds of real
 * time, but only when the backend has no queued commands. It also tracks a sync event about every
 * 10 seconds.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using UnityEngine;

namespace DalleMex.Game
{
    public class HeartBeat : GameModel
    {
        private double _lastUpdate;
        private double _lastTrackUpdate;
        private readonly IBackendFacade _backend;
        private readonly TrackingModel _trackingModel;
        private bool _started;


        public HeartBeat(GameContext gameContext, IBackendFacade backend, TrackingModel trackingModel)
            : base(gameContext)
        {
            _lastTrackUpdate = 0;
            // Starting the command timer here delays the first heartbeat by at least 30 seconds.
            // The track timer starts at 0, so sync can fire on the first started tick.
            _lastUpdate = Time.realtimeSinceStartup;
            _backend = backend;
            _trackingModel = trackingModel;
        }

        public override void Start()
        {
            base.Start();
            _started = true;
        }

        public override void Tick()
        {
            if (!_started)
            {
                return;
            }
            
            // command
            if (Time.realtimeSinceStartup - _lastUpdate > 30)
            {
                // The timer resets even when the send is skipped, so a busy queue postpones the
                // next try by a full 30 seconds.
                _lastUpdate = Time.realtimeSinceStartup;

                if (_backend.IsCommandsCollectionEmpty())
                {
                   _gameContext.CommandProcessor.Process(new HeartBeatCommandInputData(), false);
                }
            }

            // track
            if (Time.realtimeSinceStartup - _lastTrackUpdate > 10)
            {
                _lastTrackUpdate = Time.realtimeSinceStartup;
                _trackingModel.TrackEvent("sync", new SyncTrackData());
            }
            
        }
    }
}
