/*
 * Reads a reason string when parsing and, when executed, publishes a LockAllLocationsEvent
 * carrying that reason to the city view.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class CityLockAllBuildingsTutorialAction : TutorialAction
	{
		private string _reason;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_reason = GetNextString();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CityBehaviour.LockAllLocationsEvent()
			{
				Reason = _reason
			});
		}
	}
}
