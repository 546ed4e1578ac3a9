/*
 * Tutorial step that pans the camera of one core loop to an x position and fires a custom trigger
 * when the move ends. The id selects the CoreLoop, and the parameters are target x, duration, ease
 * and trigger name. Execute attaches OnCameraMoveCompleted to a signal and sends that signal in a
 * CameraMoveRequestedEvent for the handler to raise.
 */
using DG.Tweening;
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class MoveCameraTutorialAction : TutorialAction
    {
        private CoreLoop _coreLoop;
        private float _x;
        private float _duration;
        private Ease _ease;
        private string _customTriggerOnComplete;
        private readonly Signal _signalCameraMoveCompleted = new Signal();

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _coreLoop = id.ToEnum<CoreLoop>();
            _x = GetNextFloat();
            _duration = GetNextFloat();
            _ease = GetNextEnum<Ease>();
            _customTriggerOnComplete = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            // The listener is attached before publishing, so it is in place even if the handler
            // raises the signal at once.
            _signalCameraMoveCompleted.AddOnce(OnCameraMoveCompleted);

            EventAggregator.Trigger(new CameraMoveRequestedEvent
            {
                CoreLoop = _coreLoop,
                Duration = _duration,
                Ease = _ease,
                SignalOnCompleted = _signalCameraMoveCompleted,
                X = _x
            });
        }

        private void OnCameraMoveCompleted()
        {
            // The trigger name is the fifth value read in ParseParameters.
            EventAggregator.Trigger(new TutorialCustomTriggerEvent
            {
                TriggerAction = _customTriggerOnComplete
            });
        }
    }
}
