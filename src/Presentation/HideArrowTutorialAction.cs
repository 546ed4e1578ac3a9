/*
 * Tutorial step that removes an arrow placed by ShowArrowTutorialAction. The id is the button name
 * and the next parameter is the scene; the arrow is found by the button name plus the "_Arrow"
 * suffix and destroyed.
 */
using UnityEngine;
using Utils;

namespace DalleMex.Presentation
{
    public class HideArrowTutorialAction : TutorialAction
    {
        private string _buttonName;
        private string _scene;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _buttonName = id;
            _scene = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            // This name matches the one ShowArrowTutorialAction gives its arrow: button name plus
            // ArrowNameSuffix.
            Transform arrowTransform = Find.FindAnything(_scene, _buttonName + "_Arrow");

            if (arrowTransform != null)
            {
                Object.Destroy(arrowTransform.gameObject);
            }
            else
            {
                // If no arrow is found, the step only logs a warning and destroys nothing.
                Log.Warning("HideArrowTutorialArrow failed to find arrow: " + _buttonName + " in " + _scene);
            }
        }
    }
}
