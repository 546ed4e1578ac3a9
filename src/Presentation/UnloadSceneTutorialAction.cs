/*
 * Tutorial step that unloads the scene named by the step id through the scenes loader, called
 * through DelayedCall with a zero delay.
 */
using DG.Tweening;

namespace DalleMex.Presentation
{
    public class UnloadSceneTutorialAction : TutorialAction
    {
        private string _id;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            // The id is the identifier later passed to ScenesLoader.Unload.
            _id = id;
        }

        protected override void Execute()
        {
            base.Execute();

            DelayedCall.To(UnloadDelayed, 0.0f);
        }

        private void UnloadDelayed()
        {
            PresentationContext.ScenesLoader.Unload(_id);
        }
    }
}
