/*
 * Runs the mails popup, which holds a tab element. The tabs get this popup as their parent once
 * the context is ready, are told of each activation and deactivation, and go back to the first
 * tab, index 0, every time the popup opens.
 */
using DalleMex.Common;

namespace DalleMex.Presentation
{
    public class MailsBehaviour : PopupBehaviour<PopupProperties>
    {

        #region Scene properties
        public TabsElement TabsElement;
        #endregion

        #region Public methods
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.Mails;
            TabsElement.SetParent(this);
        }
        #endregion
        #region Protected methods

        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            TabsElement.OnDeactivateParent();
        }

        protected override void OnActivateStarted(PopupProperties properties)
        {
            base.OnActivateStarted(properties);
            TabsElement.OnActivateParent();
            TabsElement.OnTabClicked(0);
        }
        #endregion
    }
}
