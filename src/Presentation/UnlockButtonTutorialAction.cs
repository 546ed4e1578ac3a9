/*
 * Tutorial step that unlocks a button. The id is the element name and the next parameter is the
 * scene, both sent in an UnlockButtonRequestedEvent; it targets the same name and scene pair that
 * LockButtonTutorialAction locks.
 */
namespace DalleMex.Presentation
{
    public class UnlockButtonTutorialAction : TutorialAction
    {
        private string _element;
        private string _scene;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _element = id;
            _scene = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new UnlockButtonRequestedEvent
            {
                Name = _element,
                Scene = _scene
            });
        }
    }
}
