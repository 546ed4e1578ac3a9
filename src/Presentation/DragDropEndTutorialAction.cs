/*
 * Ends a drag-and-drop hint: it removes the static arrow shared by all DragDropTutorialAction
 * instances, then raises the action id as a TutorialCustomTriggerEvent.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class DragDropEndTutorialAction : TutorialAction
	{
		private string _customAction;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_customAction = id;
		}

		protected override void Execute()
		{
			base.Execute();

			DragDropTutorialAction.RemoveArrow();
			
			EventAggregator.Trigger(new TutorialCustomTriggerEvent() {TriggerAction = _customAction });
		}
	}
}
