/*
 * Tutorial step that turns on full-screen click capture in a fight loop and fires a custom
 * tutorial trigger once the player clicks. The id picks the CoreLoop and the next parameter names
 * the trigger. Execute hooks OnCompleted to a signal, then hands that signal to the handler of the
 * enable request.
 */
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class FightScreenClickTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;
        private string _customTriggerOnComplete;
        private readonly Signal _signalCompleted = new Signal();

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = id.ToEnum<CoreLoop>();
            _customTriggerOnComplete = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            // The listener is attached before the event goes out, so the signal already carries
            // OnCompleted when the handler receives it.
            _signalCompleted.AddOnce(OnCompleted);

            EventAggregator.Trigger(new EnableFullScreenClickRequestedEvent
            {
                CoreLoop = _coreLoop,
                SignalClicked = _signalCompleted
            });
        }

        private void OnCompleted()
        {
            EventAggregator.Trigger(new TutorialCustomTriggerEvent
            {
                TriggerAction = _customTriggerOnComplete
            });
        }
    }
}
