namespace DalleMex.Presentation
{
    /// <summary>
    /// Breaks off the campaign stage shown, unfinished, so that End raises StageEndedEvent and
    /// CampaignFightBehaviour starts the current stage again.
    /// </summary>
    public class CampaignRestartStageState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.LastStageFinished = false;
            FightViewDataProvider.LastStageWon = false;
            ApplyTransition(FightStateEvent.StageRestartCompleted);
        }
    }
}
