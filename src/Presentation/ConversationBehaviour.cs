/*
 * Shows one conversation entry. SetConversationData stores the conversation and fills the sender
 * name, update date, unread marker, selection highlight and, when an icon id is set, the avatar. A
 * click passes the stored conversation on through the event aggregator.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class ConversationBehaviour : Behaviour
    {
        private ConversationData _conversationData;

        public Image SelectedImage;
        public Image NotificationImage;
        public Image AvatarImage;
        public TextMeshProUGUI RecipientNameText;
        public TextMeshProUGUI DateText;

        public void SetConversationData(ConversationData conversationData, bool selected)
        {
            _conversationData = conversationData;

            RecipientNameText.text = conversationData.SenderName;
            DateText.text = TimeUtils.FormatDate(conversationData.UpdatedAt);
            NotificationImage.gameObject.SetActive(_conversationData.HasUnreadedMails());
            SelectedImage.gameObject.SetActive(selected);
            // An icon id of 0 leaves the avatar's sprite and color untouched. Otherwise the icon
            // definition's sprite is loaded and the tint is set to white, so the sprite shows in
            // its own colors.
            if (_conversationData.SenderIconId != 0)
            {
                AvatarImage.sprite = AssetModel.GetSprite(GameContext.DefinitionsModel.PlayerIconsDefModel.GetDefinition(_conversationData.SenderIconId).icon);
                AvatarImage.color = Color.white;
            }
        }

        public void OnConversationClicked()
        {
            EventAggregator.Trigger(new OnConversationClickedEvent
            {
                ConversationData = _conversationData
            });
        }

        public struct OnConversationClickedEvent : IEvent
        {
            public ConversationData ConversationData;
        }
    }
}
