namespace DalleMex.Presentation
{
    /// <summary>
    /// Refreshes the stage info for the wave about to be fought.
    /// </summary>
    public class StartWaveState : FightStateBase
    {
        public override void Enter()
        {
            EventAggregator.Trigger(new UpdateStageInfoRequestedEvent { CoreLoop = CoreLoop });
            ApplyTransition(FightStateEvent.WaveStarted);
        }
    }
}
