/*
 * Tutorial step that asks for a named element in a scene to be hidden. The id is the element name
 * and the next parameter is the scene; both go out in a HideElementRequestedEvent.
 */
namespace DalleMex.Presentation
{
    public class HideElementTutorialAction : TutorialAction
    {
        /// <summary>
        /// Protected so that subclasses can read the parsed element and scene.
        /// </summary>
        protected string Element;
        protected string Scene;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            Element = id;
            Scene = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            EventAggregator.Trigger(new HideElementRequestedEvent
            {
                Scene = Scene,
                Name = Element
            });
        }
    }
}
