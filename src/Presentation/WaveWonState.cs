using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises WaveWonEvent with the advanced right wave, waits wave_won_delay, then goes to the
    /// next right wave or ends the stage when the right team has no squad left.
    /// </summary>
    public class WaveWonState : FightStateBase
    {
        public override void Enter()
        {
            EventAggregator.Trigger(new WaveWonEvent { CoreLoop = CoreLoop, Wave = FightViewDataProvider.CurrentWaveRight });
            Wait(Constants.Instance.wave_won_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightViewDataProvider.CurrentWaveRight >= FightViewDataProvider.TotalWavesRight
                ? FightStateEvent.LastWaveWon
                : FightStateEvent.GoToNextRightWave);
        }
    }
}
