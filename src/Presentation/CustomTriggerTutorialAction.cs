/*
 * Uses the raw action id as a trigger name and, when executed, raises it as a
 * TutorialCustomTriggerEvent through the event aggregator.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class CustomTriggerTutorialAction : TutorialAction
	{
		private string _trigger;

		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);

			_trigger = id;
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new TutorialCustomTriggerEvent() { TriggerAction = _trigger });
		}
	}
}
