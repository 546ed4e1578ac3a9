/*
 * Shows an info popup whose title, message and button label all come from the open properties. It
 * can be opened with typed properties or with an untyped list of values. The untyped list is
 * turned into typed properties by position and then activated.
 */
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class InfoPopupBehaviourWithProfessor : PopupBehaviour<InfoPopupBehaviourWithProfessor.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public string Title;
            public string Message;
            public string Button;
        }

        public TextMeshProUGUI MessageText;
        public TextMeshProUGUI TitleText;
        public TextButtonElement OkButton;

        public override void OnGameContextReady()
        {
            // The popup id is assigned before the base setup runs.
            PopupId = Popup.InfoPopupWithProfessor;
            base.OnGameContextReady();
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // The properties are read without a null check, so the popup must be opened with
            // properties.
            TitleText.text = properties.Title;
            MessageText.text = properties.Message;
            OkButton.SetText(properties.Button);
        }

        public override void OpenWithUnknownProperties(UnknownPopupProperties properties)
        {
            base.OpenWithUnknownProperties(properties);
            // Values are mapped by position: entry 0 is the title, 1 the message and 2 the button
            // label. The list therefore needs at least three entries.
            var open = new OpenProperties()
            {
                Title = properties.Properties[0].Value,
                Message = properties.Properties[1].Value,
                Button = properties.Properties[2].Value
            };
            ActivateView(open);
        }
    }
}
