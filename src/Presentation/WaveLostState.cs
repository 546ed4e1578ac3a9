using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises WaveLostEvent, waits wave_lost_delay, then goes to the next left wave or ends the
    /// stage when the left team has no squad left.
    /// </summary>
    public class WaveLostState : FightStateBase
    {
        public override void Enter()
        {
            EventAggregator.Trigger(new WaveLostEvent { CoreLoop = CoreLoop });
            Wait(Constants.Instance.wave_lost_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightViewDataProvider.CurrentWaveLeft >= FightViewDataProvider.TotalWavesLeft
                ? FightStateEvent.LastWaveLost
                : FightStateEvent.GoToNextLeftWave);
        }
    }
}
