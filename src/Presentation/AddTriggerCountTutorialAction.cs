/*
 * Adds a parsed count to the trigger count of another tutorial action, looked up by this action's
 * id; if TutorialManager finds no such action, nothing happens.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class AddTriggerCountTutorialAction : TutorialAction
	{
		private string _id;
		private int _count;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_id = id;
			_count = GetNextInt();
		}

		protected override void Execute()
		{
			base.Execute();

			var action = TutorialManager.GetAction(_id);
			if(action == null) { return; }
			action.AddTriggerCount(_count);
		}
	}
}
