/*
 * Shows the fight's remaining time. The component joins the presentation tick list when its fight
 * starts and leaves it when the fight ends, and each tick formats the fight component's time left.
 * Whenever a unit of its core loop reaches its start position, the text is reset to a fixed
 * starting value before counting begins.
 */
using DalleMex.CatsApplication;
using TMPro;

namespace DalleMex.Presentation {
    public class TimeLeftComponent : FightComponentBehaviour, ITickable {
        public TextMeshProUGUI TimeLeftText;

        protected override void RegisterEvents() {
            base.RegisterEvents();

            EventAggregator.Register<FightStartedEvent>(OnFightStarted);
            EventAggregator.Register<FightEndedEvent>(OnFightEnded);
            
            EventAggregator.Register<UnitReachedStartPositionEvent>(OnUnitReachedStartPosition);
        }

        protected override void UnregisterEvents() {
            base.UnregisterEvents();
            EventAggregator.Unregister<FightStartedEvent>(OnFightStarted);
            EventAggregator.Unregister<FightEndedEvent>(OnFightEnded);
            
            EventAggregator.Unregister<UnitReachedStartPositionEvent>(OnUnitReachedStartPosition);
        }

        /// <summary>
        /// Fires once per arriving unit, so the same default is written several times; repeating it
        /// changes nothing.
        /// </summary>
        private void OnUnitReachedStartPosition(UnitReachedStartPositionEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            ShowDefaultValue();
        }

        private void OnFightStarted(FightStartedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            // Ticking only between start and end keeps the text frozen outside a fight.
            PresentationContext.AddTickableBehaviour(this);
        }

        private void OnFightEnded(FightEndedEvent evt) {
            if (evt.CoreLoop != CoreLoop) {
                return;
            }
            
            PresentationContext.RemoveTickableBehaviour(this);
        }
        
        private void ShowDefaultValue() {
            var time = TimeUtils.FormatRemainingTimeFight(90);
            TimeLeftText.text = time;
        }

        /// <summary>
        /// GetTimeLeft is cast to int milliseconds and integer-divided to whole seconds, so 61999
        /// ms shows as 61 seconds. A negative value leaves the last text in place.
        /// </summary>
        public void Tick() {
            var timeLeftMs = (int)FightBaseBehaviour.FightComponent.GetTimeLeft();
            
            if (timeLeftMs >= 0) {
                var time = TimeUtils.FormatRemainingTimeFight(timeLeftMs / 1000);
                TimeLeftText.text = time;
            }
        }
    }
}
