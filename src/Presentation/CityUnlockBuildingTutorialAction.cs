/*
 * Parses a CoreLoop from the action id. When executed, it first calls
 * TutorialManager.UnlockLocation and then publishes an UnlockLocationEvent for the same loop to
 * the city view.
 */
using System.Collections.Generic;
using Shared.Utils;

namespace DalleMex.Presentation
{
	public class CityUnlockBuildingTutorialAction : TutorialAction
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

			TutorialManager.UnlockLocation(_coreLoop);
			
			EventAggregator.Trigger(new CityBehaviour.UnlockLocationEvent()
			{
				CoreLoop = _coreLoop
			});
		}
	}
}
