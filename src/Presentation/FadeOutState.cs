using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Waits fight_fade_out_duration while the stage view fades out, then disposes the background.
    /// </summary>
    public class FadeOutState : FightStateBase
    {
        public override void Enter()
        {
            Wait(Constants.Instance.fight_fade_out_duration);
        }

        protected override void OnWaited()
        {
            EventAggregator.Trigger(new DisposeFightBackgroundRequestedEvent { CoreLoop = CoreLoop });
            ApplyTransition(FightStateEvent.FadedOut);
        }
    }
}
