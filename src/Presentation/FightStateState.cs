/*
 * Runs one logical fight inside the fight state machine. Entering subscribes to FightEndedEvent
 * and asks for the fight. An end for this core loop starts a countdown, and Update applies the won
 * or lost transition when the countdown runs out.
 */
using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Starts the logical fight of the current waves and, fight_end_delay after it has ended,
    /// moves on by its winner. Leaving the state disposes the fight.
    /// </summary>
    public class FightStateState : FightStateBase
    {
        private float _endDelayLeft;
        private bool _isFightEnded;

        public override void Enter()
        {
            _isFightEnded = false;
            // Registered before the request is raised, so an end reported while the request is
            // handled is not missed.
            EventAggregator.Register<FightEndedEvent>(OnFightEnded);
            EventAggregator.Trigger(new StartFightRequestedEvent { CoreLoop = CoreLoop });
        }

        public override void Exit()
        {
            // Cleared so that an end still counting down does not carry over into the next Enter.
            _isFightEnded = false;
            EventAggregator.Unregister<FightEndedEvent>(OnFightEnded);
            EventAggregator.Trigger(new FightStateExitEvent { CoreLoop = CoreLoop });
        }

        public override void Update(float deltaTime)
        {
            if (!_isFightEnded)
            {
                return;
            }

            _endDelayLeft -= deltaTime;
            if (_endDelayLeft <= 0)
            {
                // Cleared before the transition, so it is applied once even if Update runs again.
                // For example, with fight_end_delay 1.5 and frames of 0.5 seconds, it fires on the
                // third frame.
                _isFightEnded = false;
                ApplyTransition(FightViewDataProvider.CurrentFightLeftSideWon ? FightStateEvent.FightWon : FightStateEvent.FightLost);
            }
        }

        private void OnFightEnded(FightEndedEvent evt)
        {
            // Other fights on other core loops raise the same event.
            if (evt.CoreLoop != CoreLoop)
            {
                return;
            }

            _endDelayLeft = Constants.Instance.fight_end_delay;
            _isFightEnded = true;
        }
    }
}
