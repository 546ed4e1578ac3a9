using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Marks the stage as finished and lost, raises StageLostEvent and waits stage_lost_delay.
    /// </summary>
    public class StageLostState : FightStateBase
    {
        private float _timeLeft;
        private bool _isWaiting;

        public override void Enter()
        {
            FightViewDataProvider.LastStageFinished = true;
            FightViewDataProvider.LastStageWon = false;
            EventAggregator.Trigger(new StageLostEvent { CoreLoop = CoreLoop, StageId = FightViewDataProvider.CurrentStageId });
            _timeLeft = Constants.Instance.stage_lost_delay;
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
                ApplyTransition(FightStateEvent.StageLostCompleted);
            }
        }
    }
}
