using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises FightWonEvent, which advances the right wave, then waits fight_won_delay.
    /// </summary>
    public class FightWonState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            FightViewDataProvider.LastWaveWon = true;
            EventAggregator.Trigger(new FightWonEvent { CoreLoop = CoreLoop });
            _timeLeft = Constants.Instance.fight_won_delay;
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
                ApplyTransition(FightStateEvent.FightWonCompleted);
            }
        }
    }
}
