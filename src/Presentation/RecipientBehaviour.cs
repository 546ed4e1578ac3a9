/*
 * Shows one possible mail recipient with power, name and guild, and on click passes the stored
 * player detail on through the event aggregator.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    public class RecipientBehaviour : Behaviour
    {
        public PlayerDetailData RecipientData;

        public Image AvatarImage;
        public TextMeshProUGUI PowerText;
        public TextMeshProUGUI RecipientNameText;
        public TextMeshProUGUI GuildNameText;

        public void SetRecipientData(PlayerDetailData recipientData)
        {
            RecipientData = recipientData;
            // Power is formatted through NumberFormatter. The public RecipientData field is what
            // the click event sends, so it carries whatever was last set here.
            PowerText.text = NumberFormatter.ToFormattedString(RecipientData.Power);
            RecipientNameText.text = RecipientData.Name;
            GuildNameText.text = RecipientData.GuildName;
        }

        public void OnRecipientClicked()
        {
            EventAggregator.Trigger(new OnRecipientClickedEvent()
            {
                RecipientData = RecipientData
            });
        }

        public struct OnRecipientClickedEvent : IEvent
        {
            public PlayerDetailData RecipientData;
        }
    }
}
