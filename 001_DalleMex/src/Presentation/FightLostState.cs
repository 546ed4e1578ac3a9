using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises FightLostEvent, which advances the left wave, then waits fight_lost_delay.
    /// </summary>
    public class FightLostState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            FightViewDataProvider.LastWaveWon = false;
            EventAggregator.Trigger(new FightLostEvent { CoreLoop = CoreLoop });
            _timeLeft = Constants.Instance.fight_lost_delay;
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
                ApplyTransition(FightStateEvent.FightLostCompleted);
            }
        }
    }
}
