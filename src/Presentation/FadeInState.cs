using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Waits fight_fade_in_duration while the stage view fades in.
    /// </summary>
    public class FadeInState : FightStateBase
    {
        public override void Enter()
        {
            Wait(Constants.Instance.fight_fade_in_duration);
        }

        protected override void OnWaited()
        {
            ApplyTransition(FightStateEvent.FadedIn);
        }
    }
}
