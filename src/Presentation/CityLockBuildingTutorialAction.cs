/*
 * Takes the CoreLoop from the action id through ToEnum and a reason string from the parameters,
 * then, when executed, publishes a LockLocationEvent carrying both to the city view.
 */
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Presentation
{
	public class CityLockBuildingTutorialAction : TutorialAction
	{
		private CoreLoop _coreLoop;
		private string _reason;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_coreLoop = id.ToEnum<CoreLoop>();
			_reason = GetNextString();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CityBehaviour.LockLocationEvent()
			{
				CoreLoop = _coreLoop,
				Reason = _reason
			});
		}
	}
}
