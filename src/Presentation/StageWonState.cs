using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Marks the stage as finished and won, raises StageWonEvent and waits stage_won_delay.
    /// </summary>
    public class StageWonState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.LastStageFinished = true;
            FightViewDataProvider.LastStageWon = true;
            EventAggregator.Trigger(new StageWonEvent { CoreLoop = CoreLoop, StageId = FightViewDataProvider.CurrentStageId });
            Wait(Constants.Instance.stage_won_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightStateEvent.StageWonCompleted);
        }
    }
}
