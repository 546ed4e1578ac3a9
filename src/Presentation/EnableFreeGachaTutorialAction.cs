using System.Collections.Generic;
using DalleMex.Game;
using Shared.Utils;

namespace DalleMex.Presentation
{
	/// <summary>
	/// Unlocks the free pull for the gacha whose Gacha value is named by the id.
	/// </summary>
	public class EnableFreeGachaTutorialAction : TutorialAction
	{
		private Gacha _gachaId;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);

			_gachaId = id.ToEnum<Gacha>();
		}

		protected override void Execute()
		{
			base.Execute();

			EventAggregator.Trigger(new GachaDisabler.FreeGachaLockChangeRequestedEvent()
			{
				GachaId = _gachaId,
				Enabled = true
			});
		}
	}
}
