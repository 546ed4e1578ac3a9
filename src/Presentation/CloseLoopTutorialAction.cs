/*
 * Parses a CoreLoop from the action id and, when executed, publishes OnLoopCloseRequestedEvent for
 * that loop, leaving the closing to whatever handles the event.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
	public class CloseLoopTutorialAction : TutorialAction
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

			EventAggregator.Trigger(new OnLoopCloseRequestedEvent()
			{
				CoreLoop = _coreLoop
			});
		}
	}
}
