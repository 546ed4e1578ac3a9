using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises WaveWonEvent with the advanced right wave, waits wave_won_delay, then goes to the
    /// next right wave or ends the stage when the right team has no squad left.
    /// </summary>
    public class WaveWonState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            EventAggregator.Trigger(new WaveWonEvent { CoreLoop = CoreLoop, Wave = FightViewDataProvider.CurrentWaveRight });
            _timeLeft = Constants.Instance.wave_won_delay;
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
                ApplyTransition(FightViewDataProvider.CurrentWaveRight >= FightViewDataProvider.TotalWavesRight
                    ? FightStateEvent.LastWaveWon
                    : FightStateEvent.GoToNextRightWave);
            }
        }
    }
}
