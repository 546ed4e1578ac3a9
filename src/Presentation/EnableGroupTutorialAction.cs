using System.Collections.Generic;

namespace DalleMex.Presentation
{
	/// <summary>
	/// Enables the group named by id, then raises the custom trigger given as the first parameter.
	/// </summary>
	public class EnableGroupTutorialAction : TutorialAction
	{
		private string _groupName;
		private string _customAction;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);

			_groupName = id;
			_customAction = GetNextString();
		}

		protected override void Execute()
		{
			base.Execute();
			
			TutorialManager.EnableGroup(_groupName);
			EventAggregator.Trigger(new TutorialCustomTriggerEvent(){ TriggerAction = _customAction });
		}
	}
}
