using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Waits fight_fade_in_duration while the stage view fades in.
    /// </summary>
    public class FadeInState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            _timeLeft = Constants.Instance.fight_fade_in_duration;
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
                ApplyTransition(FightStateEvent.FadedIn);
            }
        }
    }
}
