/*
 * Popup opened through a link: it ignores the passed properties, activates with null properties
 * and hides the currency bar. Any click on it deactivates it.
 */
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class FakeTimemachineBehaviour : PopupBehaviour<PopupProperties>
    {
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            
            PopupId = Popup.FakeTimemachine;
        }

        public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
        {
            base.OpenWithUnknownProperties(properties);

            ActivateView(null);
            ShowNoCurrencies();
        }

        public void OnClicked()
        {
            DeactivateView(true);
        }
    }
}
