using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
	/// <summary>
	/// Adds a number of seconds, read as the first parameter, to the fight timer of the loop named
	/// by id.
	/// </summary>
	public class FightAddTimeTutorialAction : TutorialAction
	{
		private CoreLoop _coreLoop;
		private float _seconds;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);
			
			_coreLoop = id.ToEnum<CoreLoop>();
			_seconds = GetNextFloat();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new AddTimeRequestedEvent()
			{
				CoreLoop = _coreLoop,
				Seconds = _seconds
			});
		}
	}
}
