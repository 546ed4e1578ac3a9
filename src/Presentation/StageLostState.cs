using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Marks the stage as finished and lost, raises StageLostEvent and waits stage_lost_delay.
    /// </summary>
    public class StageLostState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.LastStageFinished = true;
            FightViewDataProvider.LastStageWon = false;
            EventAggregator.Trigger(new StageLostEvent { CoreLoop = CoreLoop, StageId = FightViewDataProvider.CurrentStageId });
            Wait(Constants.Instance.stage_lost_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightStateEvent.StageLostCompleted);
        }
    }
}
