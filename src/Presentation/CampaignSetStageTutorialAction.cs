/*
 * Reads a stage number when parsing. When executed, it queues a CampaignSetStageInput command and
 * then raises a stage restart request for the campaign loop.
 */
using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
	public class CampaignSetStageTutorialAction : TutorialAction
	{
		private int _stageId;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_stageId = GetNextInt();
		}

		protected override void Execute()
		{
			base.Execute();

			AddCommand(new CampaignSetStageInput(){ Stage = _stageId });
			EventAggregator.Trigger(new FightBaseBehaviour.StageRestartRequestedEvent() { CoreLoop = CoreLoop.Campaign });
		}
	}
}
