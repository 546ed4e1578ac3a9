/*
 * Turns the action id into a CoreLoop value with ToEnum when parsing and, when executed, asks the
 * city view to focus the location for that loop.
 */
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Presentation
{
	public class CityFocusBuildingTutorialAction : TutorialAction
	{
		private CoreLoop _coreLoop;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_coreLoop = id.ToEnum<CoreLoop>();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CityBehaviour.FocusLocationEvent() { CoreLoop = _coreLoop });
		}
	}
}
