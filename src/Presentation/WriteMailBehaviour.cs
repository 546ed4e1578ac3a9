using TMPro;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Multiplayer;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Composes one mail. Setting RecipientData in OpenProperties starts a new conversation, and
    /// setting only Conversation sends a reply.
    /// </summary>
    public class WriteMailBehaviour : PopupBehaviour<WriteMailBehaviour.OpenProperties>
    {
        public TextMeshProUGUI RecipientText = null!;
        public TextMeshProUGUI RecipientNameText = null!;
        public TMP_InputField BodyInputField = null!;

        /// <summary>
        /// Set only in new-conversation mode; OnSendClicked picks the request type by whether it is
        /// null.
        /// </summary>
        private PlayerDetailData? _recipientData;
        private ConversationData? _conversationData;


        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.WriteMail;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // The body is cleared each time the popup opens, so text from an earlier draft is not
            // carried over.
            BodyInputField.text = string.Empty;
            
            if (properties.RecipientData != null)
            {
                RecipientNameText.text = properties.RecipientData.Name;
                _recipientData = properties.RecipientData;
            }
            else
            {
                // Reply mode requires Conversation to be non-null whenever RecipientData is null.
                RecipientNameText.text = properties.Conversation!.SenderName;
                _recipientData = null;
                _conversationData = properties.Conversation;
            }
        }
    
        protected override void Localize()
        {
	        base.Localize();
	        RecipientText.text = "Recipient: ";
        }

        public void OnSendClicked()
        {
            // The popup is closed first; the body is still read from the input field afterwards
            // and cleared only at the end.
            DeactivateView(true);

            if (_recipientData != null)
            {
                // A new conversation is only sent to the backend; the local model is not changed
                // here.
                MultiplayerContext.BackendRequestsModel.SendPostCommand<ConversationCreatePostRequest>(new ConversationCreateData{ RecipientId = _recipientData.Id, Body = BodyInputField.text});
                _recipientData = null;
            }
            else
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<ConversationReplyPostRequest>(new ConversationReplyData{ConversationId = _conversationData!.ConversationId, Body = BodyInputField.text});
                // A reply is also added to the local model, stamped with the backend time.
                MultiplayerContext.Conversations.ReplyConversation(_conversationData.ConversationId, BodyInputField.text, Context.BackendTime.GetTime());
                _conversationData = null;
            }
            
            BodyInputField.text = string.Empty;
        }
    
        /// <summary>
        /// RecipientData selects new-conversation mode; otherwise Conversation is used for a reply.
        /// </summary>
        public class OpenProperties : PopupProperties
        {
            public PlayerDetailData? RecipientData;
            public ConversationData? Conversation;
        }
    }
}
