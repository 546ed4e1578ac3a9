using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Marks the stage as finished and won, raises StageWonEvent and waits stage_won_delay.
    /// </summary>
    public class StageWonState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            FightViewDataProvider.LastStageFinished = true;
            FightViewDataProvider.LastStageWon = true;
            EventAggregator.Trigger(new StageWonEvent { CoreLoop = CoreLoop, StageId = FightViewDataProvider.CurrentStageId });
            _timeLeft = Constants.Instance.stage_won_delay;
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
                ApplyTransition(FightStateEvent.StageWonCompleted);
            }
        }
    }
}
