/*
 * Shows the player conversations as a scroll list. The selected conversation's mails are drawn by
 * ConversationMailsBehaviour, which this tab drives through aggregator show and hide events. Show
 * draws the cached conversations and fetches from the backend on the first show or when new mails
 * are flagged; the reply reloads the model and selects the first entry. A conversation's mails
 * load on demand: ShowDetail requests them when its Mails list is empty, and _mailsTargetData
 * tracks the single pending request. DrawDetail then sends the show event and the seen command.
 * Delete and reply act on _selectedItemData.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Multiplayer;

namespace DalleMex.Presentation
{
    public class ConversationsTabBehaviour : TabBehaviour
    {
        public LoopScrollRect LoopScroll = null!;
        public TextMeshProUGUI EmptyMailboxText = null!;
        public Image NotificationIcon = null!;
        /// <summary>
        /// A second badge that always mirrors NotificationIcon.
        /// </summary>
        public Image Notification2Icon = null!;

        /// <summary>
        /// Conversations as last read from the model; cell index i maps to _allData[i].
        /// </summary>
        private List<ConversationData> _allData = null!;
        private ConversationData? _selectedItemData;
        /// <summary>
        /// The conversation whose mails are being fetched; one fetch at a time, since the reply
        /// does not name its conversation.
        /// </summary>
        private ConversationData? _mailsTargetData;
        /// <summary>
        /// Becomes true on the first Show, so at least one fetch happens per tab instance.
        /// </summary>
        private bool _wasGet = false;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            _allData = new List<ConversationData>();
            // Sends the hide event and shows the empty text until data arrives.
            HideDetail();
        }

        private void RefreshCells()
        {
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefreshCells();
            RefreshNotifications();
        }

        private void RefillCells(int offset = 0)
        {
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefillCells(offset);
            RefreshNotifications();
        }

        public override void Show()
        {
            base.Show();
            
            _allData = MultiplayerContext.Conversations.GetConversations();
            if (MultiplayerContext.Conversations.HasNewMails() || !_wasGet)
            {
                _wasGet = true;
                EventAggregatorMultiplayer.RegisterOnce<ConversationsGetRequest.ConversationsObtainedEvent>(OnConversationsObtained);
                MultiplayerContext.BackendRequestsModel.SendGetRequest<ConversationsGetRequest>();
                
                // Detail stays hidden while the fetch is pending, so no conversation is shown
                // before the reply selects one.
                HideDetail();
            }
            else
            {
                RefreshDetail();
            }
            
            // Runs in both branches so the cached list is drawn either way.
            RefillCells();
        }

        private void RefreshDetail()
        {
            if (_allData.Count > 0)
            {
                // Picks the first conversation, or hides the detail when there are none.
                ShowDetail(_allData[0]);
            }
            else
            {
                HideDetail();
            }
        }

        private void OnConversationsObtained(ConversationsGetRequest.ConversationsObtainedEvent evt)
        {
            // The model is loaded before the list is re-read, and OnMailsDownloaded is called
            // after the redraw.
            MultiplayerContext.Conversations.Load(evt.Conversations);
            _allData = MultiplayerContext.Conversations.GetConversations();
            
            RefreshDetail();
            RefillCells();

            MultiplayerContext.Conversations.OnMailsDownloaded();
        }
    
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorMultiplayer.Register<Conversations.ConversationDeletedEvent>(OnDeleteConversation);
            EventAggregatorMultiplayer.Register<Conversations.ConversationChangedEvent>(OnConversationChanged);
            EventAggregatorMultiplayer.Register<Conversations.ConversationSeenEvent>(OnConversationSeenHandler);
            EventAggregator.Register<ConversationBehaviour.OnConversationClickedEvent>(OnConversationIconClicked);
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorMultiplayer.Unregister<Conversations.ConversationDeletedEvent>(OnDeleteConversation);
            EventAggregatorMultiplayer.Unregister<Conversations.ConversationChangedEvent>(OnConversationChanged);
            EventAggregatorMultiplayer.Unregister<Conversations.ConversationSeenEvent>(OnConversationSeenHandler);
            EventAggregator.Unregister<ConversationBehaviour.OnConversationClickedEvent>(OnConversationIconClicked);
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        private void OnConversationSeenHandler(Conversations.ConversationSeenEvent evt)
        {
            // Being seen only changes the cell look and the badges, so the detail that is already
            // drawn is left alone.
            if (_selectedItemData != null && evt.ConversationId == _selectedItemData.ConversationId)
            {
                RefreshCells();
            }
        }

        private void OnConversationChanged(Conversations.ConversationChangedEvent evt)
        {
            // Cells and detail are redrawn only when the changed conversation is the selected one.
            if (_selectedItemData != null && evt.ConversationId == _selectedItemData.ConversationId)
            {
                RefreshCells();
                ShowDetail(_selectedItemData);
            }
        }

        private void OnDeleteConversation(Conversations.ConversationDeletedEvent evt)
        {
            // Only rebuilds the list; OnDeleteClicked chooses the new selection.
            RefillCells();
        }

        private bool CanProcessEvents()
        {
            // Clicks are ignored unless both this tab and its parent are active.
            return _parent!.IsActive && IsActive;
        }

        protected override void Localize()
        {
            EmptyMailboxText.text = "Your Mailbox is currently empty";
        }
    
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            ConversationBehaviour conversationBehaviour = cell.GetComponent<ConversationBehaviour>();
            // Highlights the cell whose ConversationId matches the selection.
            bool isSelected = _selectedItemData != null && _allData[index].ConversationId == _selectedItemData.ConversationId;
            conversationBehaviour.SetConversationData(_allData[index], isSelected);
        }

        private void OnConversationIconClicked(ConversationBehaviour.OnConversationClickedEvent evt)
        {
            if (CanProcessEvents())
            {
                ConversationData conversationData = evt.ConversationData;
                // ShowDetail runs before the cell refresh so the highlight follows the new
                // selection.
                ShowDetail(conversationData);
                RefreshCells();
            }
        }

        private void ShowDetail(ConversationData conversationData)
        {
            _selectedItemData = conversationData;
            EmptyMailboxText.gameObject.SetActive(false);
            
            // An empty Mails list counts as not loaded yet; the detail is drawn only once the
            // conversation holds mails.
            if(_selectedItemData.Mails.Count == 0)
            {
                // While another fetch is pending, this one is sent when that reply arrives.
                if (_mailsTargetData == null)
                {
                    _mailsTargetData = _selectedItemData;
                    EventAggregatorMultiplayer.RegisterOnce<ConversationMailsGetRequest.ConversationMailsObtainedEvent>(OnConversationMailsObtained);
                    MultiplayerContext.BackendRequestsModel.SendGetRequest<ConversationMailsGetRequest>(_selectedItemData.ConversationId);
                }
            }
            else
            {
                DrawDetail();
            }
        }

        private void OnConversationMailsObtained(ConversationMailsGetRequest.ConversationMailsObtainedEvent evt)
        {
            // Clears before adding so a repeated response does not duplicate mails; the handler
            // writes into the conversation the request was sent for.
            ConversationData targetData = _mailsTargetData!;
            // Cleared before any redraw, so the ShowDetail call below can start a new request.
            _mailsTargetData = null;
            targetData.Mails.Clear();
            foreach (ConversationMailBackendData mailBackendData in evt.Mails)
            {
                MailData mailData = new MailData { MailId = mailBackendData.id, Body = mailBackendData.body, IsMe = !mailBackendData.is_for_me, SentAt = mailBackendData.sent_at};
                targetData.Mails.Add(mailData);
            }
            
            // Reference comparison: the mails are drawn only if the conversation they were fetched
            // for is still selected.
            if (_selectedItemData == targetData)
            {
                DrawDetail();
            }
            else if (_selectedItemData != null && _selectedItemData.Mails.Count == 0)
            {
                // The selection moved to another unloaded conversation while the request ran, and
                // its own request was skipped then, so it starts now.
                ShowDetail(_selectedItemData);
            }
        }

        private void DrawDetail()
        {
            // The mail view receives the selected conversation's mails and sender name.
            EventAggregator.Trigger<ConversationMailsBehaviour.OnShowRequestedEvent>(new ConversationMailsBehaviour.OnShowRequestedEvent {Mails = _selectedItemData!.Mails, PlayerName = _selectedItemData.SenderName});
            
            // The seen command carries GetLastMailAt as LastSentAt, and it is sent only when
            // unread mails exist, so redrawing a read conversation sends nothing.
            if (_selectedItemData.HasUnreadedMails())
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<ConversationSeenPostRequest>(new ConversationSeenData { ConversationId = _selectedItemData.ConversationId, LastSentAt = _selectedItemData.GetLastMailAt()});
                MultiplayerContext.Conversations.SeenConversation(_selectedItemData.ConversationId);
            }
        }

        private void HideDetail()
        {
            _selectedItemData = null;
            EmptyMailboxText.gameObject.SetActive(true);
            // Sends the hide event by type, with no payload.
            EventAggregator.Trigger(typeof(ConversationMailsBehaviour.OnHideRequestedEvent));
        }

        private void RefreshNotifications()
        {
            // Both badges follow the model's unseen count only.
            int num = MultiplayerContext.Conversations.GetNumberOfUnseen();

            NotificationIcon.gameObject.SetActive(num > 0);
            Notification2Icon.gameObject.SetActive(num > 0);
        }

        public override void OnActivateParent()
        {
            base.OnActivateParent();
            
            int num = MultiplayerContext.Conversations.GetNumberOfUnseen();

            // Also shows the badges when the model flags new mails, so they can appear before this
            // tab has fetched anything.
            bool showNotification = MultiplayerContext.Conversations.HasNewMails() || num > 0;
            NotificationIcon.gameObject.SetActive(showNotification);
            Notification2Icon.gameObject.SetActive(showNotification);
        }

        public void OnDeleteClicked()
        {
            if (_selectedItemData != null)
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<ConversationDeletePostRequest>(
                    new ConversationDeleteData { ConversationId = _selectedItemData.ConversationId });
                // The backend delete is sent and the conversation is removed from the model before
                // the next selection is chosen.
                MultiplayerContext.Conversations.DeleteConversation(_selectedItemData.ConversationId);

                if (_allData.Count > 0)
                {
                    // Selects the last remaining conversation, or hides the detail when none
                    // remain.
                    ShowDetail(_allData[^1]);
                }
                else
                {
                    HideDetail();
                }
                
                // The refill starts at offset _allData.Count, the current end of the list.
                RefillCells(_allData.Count);
            }
        }
        
        public void OnReplyClicked()
        {
            if (_selectedItemData != null)
            {
                // Opens WriteMail in reply mode by setting Conversation and leaving RecipientData
                // null.
                Context.PopupModel.OpenPopup(Popup.WriteMail, new WriteMailBehaviour.OpenProperties{Conversation = _selectedItemData});
            }
        }
    }
}
