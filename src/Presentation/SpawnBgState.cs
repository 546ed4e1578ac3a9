namespace DalleMex.Presentation
{
    /// <summary>
    /// Requests the stage background. A missing parallax background falls back to the flat one,
    /// so the state moves on without waiting for a created event.
    /// </summary>
    public class SpawnBgState : FightStateBase
    {
        public override void Enter()
        {
            EventAggregator.Trigger(new ShowFightBackgroundRequestedEvent
            {
                CoreLoop = CoreLoop,
                BackgroundId = FightViewDataProvider.BackgroundId
            });
            ApplyTransition(FightStateEvent.BgSpawned);
        }
    }
}
