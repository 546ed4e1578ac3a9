/*
 * Shows a simple message popup with a title, a message and one button, and can restart the
 * application when it closes. Opening fills the texts from the open properties, and closing checks
 * the stored properties to decide whether to restart.
 */
using DalleMex.CatsApplication;
using TMPro;

namespace DalleMex.Presentation
{
    public class InfoPopupBehaviour : PopupBehaviour<InfoPopupBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public string Title;
            public string Message;
            public bool RestartAppOnClose;
        }

        public TextMeshProUGUI MessageText;
        public TextMeshProUGUI TitleText;
        public TextButtonElement OkButton;

        /// <summary>
        /// The popup id is assigned after the base setup runs.
        /// </summary>
        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.InfoPopup;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // Missing properties or an empty message fall back to a fixed placeholder in both
            // texts, and the button label is not set on this path.
            if (properties == null || string.IsNullOrEmpty(properties.Message))
            {
                TitleText.text = "Not enough resources...";
                MessageText.text = "Not enough resources...";
            }
            else
            {
                // An empty title reuses the message, and this writes the message back into the
                // passed properties object.
                if (string.IsNullOrEmpty(properties.Title))
                {
                    properties.Title = properties.Message;
                }
                TitleText.text = properties.Title;
                MessageText.text = properties.Message;
                // The button label tells the user what closing will do: "Restart" when the restart
                // flag is set, otherwise "OK".
                OkButton.SetText(_openProperties.RestartAppOnClose ? "Restart" : "OK");
            }
        }

        public override void OnCloseButtonClicked()
        {
            base.OnCloseButtonClicked();
            
            // The base close runs first. A restart then happens only when properties exist and ask
            // for it.
            if(_openProperties != null && _openProperties.RestartAppOnClose)
                ApplicationRestart.Restart();
        }
    }
}
