using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises FightLostEvent, which advances the left wave, then waits fight_lost_delay.
    /// </summary>
    public class FightLostState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.LastWaveWon = false;
            EventAggregator.Trigger(new FightLostEvent { CoreLoop = CoreLoop });
            Wait(Constants.Instance.fight_lost_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightStateEvent.FightLostCompleted);
        }
    }
}
