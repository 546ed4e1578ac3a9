using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Raises FightWonEvent, which advances the right wave, then waits fight_won_delay.
    /// </summary>
    public class FightWonState : FightStateBase
    {
        public override void Enter()
        {
            FightViewDataProvider.LastWaveWon = true;
            EventAggregator.Trigger(new FightWonEvent { CoreLoop = CoreLoop });
            Wait(Constants.Instance.fight_won_delay);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightStateEvent.FightWonCompleted);
        }
    }
}
