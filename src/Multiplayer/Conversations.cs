/*
 * Keeps the player's conversation list built from backend records and announces changes through
 * Context.EventAggregator. Conversations is the model callers use; it forwards each call to a
 * private ConversationsDataModel, which owns the ConversationData list and a new-mail flag. An
 * event is triggered after each change. Loaded conversations start with an empty Mails list, and
 * messages enter it only through ReplyConversation, which adds the player's own replies at the
 * front. Unseen counts rest on each conversation's HasUnreadMails flag, which SeenConversation
 * clears.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    /// Model
    public partial class Conversations : PixelModel<MultiplayerContext>
    {
        private readonly ConversationsDataModel _conversationsDataModel;

        public Conversations()
        {
            _conversationsDataModel = new ConversationsDataModel();
        }

        public void Load(List<ConversationBackendData> conversations)
        {
            _conversationsDataModel.Load(conversations);
        }
        
        public bool HasNewMails()
        {
            return _conversationsDataModel.HasNewMails();
        }

        public void OnNewMails()
        {
            _conversationsDataModel.OnNewMails();
            // Triggered after the flag is set, so handlers reading HasNewMails get true.
            Context.EventAggregator.Trigger(typeof(NewConversationsEvent));
        }

        public void OnMailsDownloaded()
        {
            _conversationsDataModel.OnMailsDownloaded();
            Context.EventAggregator.Trigger(typeof(ConversationsDownloadedEvent));
        }

        public void DeleteConversation(int conversationId)
        {
            _conversationsDataModel.DeleteConversation(conversationId);
            // Fires whether or not a conversation with this id existed.
            Context.EventAggregator.Trigger(typeof(ConversationDeletedEvent));
        }

        public void ReplyConversation(int conversationId, string body, DateTime time)
        {
            _conversationsDataModel.ReplyConversation(conversationId, body, time);
            // Fires even when no conversation has this id and nothing was added.
            Context.EventAggregator.Trigger(
                new ConversationChangedEvent
                {
                    ConversationId = conversationId
                });
        }

        public void SeenConversation(int conversationId)
        {
            _conversationsDataModel.SeenConversation(conversationId);
            Context.EventAggregator.Trigger(
                new ConversationSeenEvent
                {
                    ConversationId = conversationId
                });
        }

        /// <summary>
        /// Counts conversations flagged as unread, not individual messages. Two flagged
        /// conversations give 2, whatever their message counts.
        /// </summary>
        public int GetNumberOfUnseen()
        {
            var count = 0;
            var conversations = _conversationsDataModel.GetConversations();
            foreach (var conversation in conversations)
            {
                if (conversation.HasUnreadedMails())
                {
                    count ++;
                }
            }

            return count;
        }
        
        public List<ConversationData> GetConversations()
        {
            return _conversationsDataModel.GetConversations();
        }

        public struct ConversationChangedEvent : IEvent
        {
            public int ConversationId;
        }

        public struct ConversationSeenEvent : IEvent
        {
            public int ConversationId;
        }
    }
    
    /// Stored data structure
    public class MailData
    {
        public int MailId;
        /// <summary>
        /// True for replies added locally by ReplyConversation.
        /// </summary>
        public bool IsMe;
        public string Body;
        public DateTime SentAt;
    }

    public class ConversationData
    {
        public int ConversationId;
        public string SenderName;
        public int SenderIconId;
        public int LastMailAt;
        public int UpdatedAt;
        public bool HasUnreadMails;
        public List<MailData> Mails;
        public int SentAt;
        /// <summary>
        /// Returns the highest MailId among messages not sent by the player, or 0 if there are
        /// none. Local replies carry IsMe true and MailId 0, so they never count. Example: others'
        /// ids 5 and 7 plus one reply give 7.
        /// </summary>
        public int GetLastMailId()
        {
            int lastMailId = 0;
            foreach(var mailData in Mails)
            {
                if(mailData.IsMe == false)
                {
                    if(mailData.MailId > lastMailId)
                    {
                        lastMailId = mailData.MailId;
                    }
                }
            }

            return lastMailId;
        }

        public int GetLastMailAt()
        {
            return LastMailAt;
        }

        public bool HasUnreadedMails()
        {
            return HasUnreadMails;
        }
    }
    
    public class ConversationsData
    {
        public List<ConversationData> Conversations;

        public ConversationsData()
        {
            Conversations = new List<ConversationData>();
        }
    }
    
    /// Data model
    public class ConversationsDataModel
    {
        private readonly ConversationsData _data;
        private bool _newMails;

        public ConversationsDataModel()
        {
            _data = new ConversationsData();
        }

        /// <summary>
        /// Rebuilds the list from scratch. Conversations absent from the input are dropped, unread
        /// flags come from the backend, and every Mails list starts empty, so replies added earlier
        /// are lost. Mails is set here so that ReplyConversation and GetLastMailId can use it
        /// directly.
        /// </summary>
        public void Load(List<ConversationBackendData> conversations)
        {
            _data.Conversations.Clear();
            foreach (var conversation in conversations)
            {
                var conversationData = new ConversationData
                {
                    ConversationId = conversation.id,
                    SenderName = conversation.name,
                    SenderIconId = conversation.sender_icon_id,
                    HasUnreadMails = conversation.has_unread_mails,
                    LastMailAt = conversation.last_mail_at,
                    UpdatedAt = conversation.updated_at,
                    SentAt = conversation.created_at
                };
                conversationData.Mails = new List<MailData>();

                _data.Conversations.Add(conversationData);
            }
        }

        public List<ConversationData> GetConversations()
        {
            return _data.Conversations;
        }

        /// <summary>
        /// Clears the unread flag on the first conversation with this id; an unknown id changes
        /// nothing.
        /// </summary>
        public void SeenConversation(int conversationId)
        {
            foreach (var conversationData in _data.Conversations)
            {
                if (conversationData.ConversationId == conversationId)
                {
                    conversationData.HasUnreadMails = false;
                    break;
                }
            }
        }

        /// <summary>
        /// The index is recorded and the removal made after the loop, so the list is not changed
        /// while foreach enumerates it. No match leaves the list as it was.
        /// </summary>
        public void DeleteConversation(int conversationId)
        {
            int i = 0;
            int index = -1;
            foreach (var data in _data.Conversations)
            {
                if (data.ConversationId == conversationId)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if (index != -1)
            {
                _data.Conversations.RemoveAt(index);
            }
        }
        /// <summary>
        /// Inserts the reply at index 0, so Mails runs newest first. The reply gets MailId 0 and
        /// IsMe true, and the caller supplies its time. Unknown ids are ignored.
        /// </summary>
        public void ReplyConversation(int conversationId, string body, DateTime time)
        {
            ConversationData conversationData = null;
            foreach (var data in _data.Conversations)
            {
                if (data.ConversationId == conversationId)
                {
                    conversationData = data;
                    break;
                }
            }

            if (conversationData != null)
            {
                conversationData.Mails.Insert(
                    0, 
                    new MailData
                    {
                        MailId = 0,
                        IsMe = true,
                        Body = body,
                        SentAt = time
                    });
            }
        }
        
        public bool HasNewMails()
        {
            return _newMails;
        }

        public void OnNewMails()
        {
            _newMails = true;
        }

        /// <summary>
        /// Clears only the flag; the conversation list is left to Load.
        /// </summary>
        public void OnMailsDownloaded()
        {
            _newMails = false;
        }
    }
}
