/*
 * Tutorial step that locks a button. The id is the element name, followed by the scene, the reason
 * text and whether the lock icon shows; all of these are forwarded in a LockButtonRequestedEvent.
 */
namespace DalleMex.Presentation
{
    public class LockButtonTutorialAction : TutorialAction
    {
        private string _element;
        private string _scene;
        private string _text;
        private bool _isLockIconVisible;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _element = id;
            _scene = GetNextString();
            _text = GetNextString();
            _isLockIconVisible = GetNextBool();
        }

        protected override void Execute()
        {
            base.Execute();

            // The parsed _text becomes the event's Reason. UnlockButtonTutorialAction targets the
            // same name and scene pair.
            EventAggregator.Trigger(new LockButtonRequestedEvent
            {
                IsLockIconVisible = _isLockIconVisible,
                Name = _element,
                Reason = _text,
                Scene = _scene
            });
        }
    }
}
