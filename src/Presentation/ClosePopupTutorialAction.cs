/*
 * Parses a Popup value from the action id and, when executed, closes that popup directly through
 * the presentation context's PopupModel instead of through an event.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
	public class ClosePopupTutorialAction : TutorialAction
	{
		private Popup _popup;
		
		protected override void ParseParameters(string id, List<string> parameters)
		{
			base.ParseParameters(id, parameters);

			_popup = id.ToEnum<Popup>();
		}

		protected override void Execute()
		{
			base.Execute();

			PresentationContext.PopupModel.ClosePopup(_popup);
		}
	}
}
