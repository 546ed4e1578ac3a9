/*
 * Reads one integer seed when parsing and, when executed, publishes it in a CampaignSetSeedEvent.
 */
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class CampaignSetSeedTutorialAction : TutorialAction
	{
		private int _seed;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_seed = GetNextInt();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new CampaignSetSeedEvent() { Seed = _seed });
		}
	}
}
