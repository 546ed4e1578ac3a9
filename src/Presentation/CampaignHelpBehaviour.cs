/*
 * Campaign help popup: it takes its popup id once the game context is ready and calls
 * ShowNoCurrencies each time it opens.
 */
using DalleMex.Common;

namespace DalleMex.Presentation {
    public class CampaignHelpBehaviour : PopupBehaviour<PopupProperties> {

		public override void OnGameContextReady() {
			base.OnGameContextReady();
			PopupId = Popup.CampaignHelp;
		}

		protected override void OnActivateStarted(PopupProperties properties) {
			base.OnActivateStarted(properties);

			ShowNoCurrencies();
		}
	}
}
