using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises WaveLostEvent, waits wave_lost_delay, then goes to the next left wave or ends the
    /// stage when the left team has no squad left.
    /// </summary>
    public class WaveLostState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            EventAggregator.Trigger(new WaveLostEvent { CoreLoop = CoreLoop });
            _timeLeft = Constants.Instance.wave_lost_delay;
            _isWaiting = true;
        }

        public override void Update(float deltaTime)
        {
            if (!_isWaiting)
            {
                return;
            }

            _timeLeft -= deltaTime;
            if (_timeLeft <= 0)
            {
                _isWaiting = false;
                ApplyTransition(FightViewDataProvider.CurrentWaveLeft >= FightViewDataProvider.TotalWavesLeft
                    ? FightStateEvent.LastWaveLost
                    : FightStateEvent.GoToNextLeftWave);
            }
        }
    }
}
