/*
 * Fills one mail cell in a conversation with its sent time, sender label and body, and sets the
 * fixed From and Date captions when localized.
 */
using DalleMex.Multiplayer;
using TMPro;

namespace DalleMex.Presentation
{
    public class ConversationMailBehaviour : Behaviour
    {
        private MailData _mailData;

        public TextMeshProUGUI FromText;
        public TextMeshProUGUI DateText;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DateValueText;
        public TextMeshProUGUI BodyText;

        public void SetMailData(MailData mailData, string playerName)
        {
            _mailData = mailData;
            
            DateValueText.text = _mailData.SentAt.ToString();
            // Mails flagged IsMe show "You"; all others show the playerName passed in by the list.
            NameText.text = _mailData.IsMe ? "You" : playerName;
            BodyText.text = _mailData.Body;
        }

        protected override void Localize()
        {
            base.Localize();
            FromText.text = "From:";
            DateText.text = "Date:";
        }
    }
}
