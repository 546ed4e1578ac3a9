using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Waits fight_fade_out_duration while the stage view fades out, then disposes the background.
    /// </summary>
    public class FadeOutState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            _timeLeft = Constants.Instance.fight_fade_out_duration;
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
                EventAggregator.Trigger(new DisposeFightBackgroundRequestedEvent { CoreLoop = CoreLoop });
                ApplyTransition(FightStateEvent.FadedOut);
            }
        }
    }
}
