/*
 * Tutorial step that asks for a named element in a scene to be shown, the counterpart of
 * HideElementTutorialAction. The id is the element name and the next parameter is the scene.
 */
namespace DalleMex.Presentation
{
    public class ShowElementTutorialAction : TutorialAction
    {
        /// <summary>
        /// Protected so that subclasses can reuse the parsed element and scene.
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

            EventAggregator.Trigger(new ShowElementRequestedEvent
            {
                Scene = Scene,
                Name = Element
            });
        }
    }
}
