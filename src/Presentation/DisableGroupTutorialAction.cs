/*
 * Treats the action id as a tutorial group name and, when executed, passes it to
 * TutorialManager.DisableGroup.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class DisableGroupTutorialAction : TutorialAction
	{
		private string _groupName;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);

			_groupName = id;
		}

		protected override void Execute()
		{
			base.Execute();
			
			TutorialManager.DisableGroup(_groupName);
		}
	}
}
