/*
 * Keeps the player's in-game mail list built from backend records and announces each change
 * through Context.EventAggregator. AppMails is the model callers use. Every method hands the work
 * to a private AppMailsDataModel, which owns the AppMailData list and a new-mail flag. The
 * mutating methods then trigger an event, so listeners run after the data has already changed. The
 * flag is set by OnNewMails and cleared by OnMailsDownloaded, separately from the list itself.
 * GetRewards joins the mail's definition, looked up by DefId, with the reward stored on the mail
 * to build what a claim grants.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using Shared.Utils;

namespace DalleMex.Multiplayer
{
    /// Model
    public partial class AppMails : PixelModel<MultiplayerContext>
    {
        /// <summary>
        /// Sole owner of the stored mails, created once and never replaced. A list returned by
        /// GetMails stays the live list even across Load, which clears and refills it in place.
        /// </summary>
        private readonly AppMailsDataModel _appMailsDataModel;

        public AppMails()
        {
            _appMailsDataModel = new AppMailsDataModel();
        }

        public void Load(List<AppMailBackendData> appMails)
        {
            _appMailsDataModel.Load(appMails);
        }

        public bool HasNewMails()
        {
            return _appMailsDataModel.HasNewMails();
        }

        public void OnNewMails()
        {
            _appMailsDataModel.OnNewMails();
            // Triggered by type with no payload, after the flag is set, so a handler that calls
            // HasNewMails sees true.
            Context.EventAggregator.Trigger(typeof(NewMailsEvent));
        }

        public void OnMailsDownloaded()
        {
            _appMailsDataModel.OnMailsDownloaded();
            Context.EventAggregator.Trigger(typeof(MailsDownloadedEvent));
        }

        public List<AppMailData> GetMails()
        {
            return _appMailsDataModel.GetMails();
        }

        /// <summary>
        /// Counts mails whose Seen is false. For three mails with Seen true, false, false it
        /// returns 2, and an empty list gives 0.
        /// </summary>
        public int GetNumberOfUnseen()
        {
            var count = 0;
            var mails = GetMails();
            foreach (var mail in mails)
            {
                if (mail.Seen == false)
                {
                    count ++;
                }
            }

            return count;
        }

        public void SeenMail(int mailId)
        {
            _appMailsDataModel.SeenMail(mailId);
            // Fires even when no mail has this id, since the data model ignores unknown ids
            // without any signal.
            Context.EventAggregator.Trigger(
                new MailSeenEvent
                {
                    MailId = mailId
                });
        }

        public void DeleteMail(int mailId)
        {
            _appMailsDataModel.DeleteMail(mailId);
            // As with SeenMail, the event fires whether or not a mail was actually removed.
            Context.EventAggregator.Trigger(typeof(MailDeletedEvent));
        }

        public void ClaimMail(int mailId)
        {
            _appMailsDataModel.ClaimMail(mailId);
            // Marking the mail seen goes through SeenMail, so a claim triggers MailSeenEvent first
            // and OnMailClaimedEvent second.
            SeenMail(mailId);
            Context.EventAggregator.Trigger(
                new OnMailClaimedEvent
                {
                    MailId = mailId
                });
        }

        /// <summary>
        /// Builds the reward list for one mail: the definition's four numbered slots in order, then
        /// the mail's own reward last. A slot counts only when its type string is non-empty. Its
        /// type is converted with ToEnum to RewardType and, together with the slot id, turned into
        /// TypeId by the rewards model, while Amount is copied as is. Example: a definition with
        /// only slots 1 and 3 filled, on a mail whose RewardType is set, yields three rewards in
        /// the order slot 1, slot 3, mail reward.
        /// </summary>
        public List<Reward> GetRewards(int mailId)
        {
            List<Reward> rewards = new List<Reward>();
            
            var mailData = _appMailsDataModel.GetMail(mailId);
            AppMailDefData defDaa = Context.GameContext.DefinitionsModel.AppMailsDefModel.GetDefinition(mailData.DefId, false, true);
            var rewardsModel = Context.GameContext.RewardsModelReadOnly;

            if (!string.IsNullOrEmpty(defDaa.reward_1_type))
            {
                var reward = new Reward
                {
                    Type = defDaa.reward_1_type,
                    TypeId = rewardsModel.GetRewardDefId(defDaa.reward_1_type.ToEnum<RewardType>(), defDaa.reward_1_id),
                    Amount = defDaa.reward_1_amount
                };
                rewards.Add(reward);
            }
            
            if (!string.IsNullOrEmpty(defDaa.reward_2_type))
            {
                var reward = new Reward
                {
                    Type = defDaa.reward_2_type,
                    TypeId = rewardsModel.GetRewardDefId(defDaa.reward_2_type.ToEnum<RewardType>(), defDaa.reward_2_id),
                    Amount = defDaa.reward_2_amount
                };
                rewards.Add(reward);
            }
            
            if (!string.IsNullOrEmpty(defDaa.reward_3_type))
            {
                var reward = new Reward
                {
                    Type = defDaa.reward_3_type,
                    TypeId = rewardsModel.GetRewardDefId(defDaa.reward_3_type.ToEnum<RewardType>(), defDaa.reward_3_id),
                    Amount = defDaa.reward_3_amount
                };
                rewards.Add(reward);
            }
            
            if (!string.IsNullOrEmpty(defDaa.reward_4_type))
            {
                var reward = new Reward
                {
                    Type = defDaa.reward_4_type,
                    TypeId = rewardsModel.GetRewardDefId(defDaa.reward_4_type.ToEnum<RewardType>(), defDaa.reward_4_id),
                    Amount = defDaa.reward_4_amount
                };
                rewards.Add(reward);
            }
            
            // Per-mail reward taken from the backend record, added after the definition's fixed
            // slots. With no filled slots and an empty RewardType the method returns an empty
            // list.
            if (!string.IsNullOrEmpty(mailData.RewardType))
            {
                var reward = new Reward
                {
                    Type = mailData.RewardType,
                    TypeId = rewardsModel.GetRewardDefId(mailData.RewardType.ToEnum<RewardType>(), mailData.RewardId),
                    Amount = mailData.RewardAmount
                };
                rewards.Add(reward);
            }

            return rewards;
        }

        public struct MailSeenEvent : IEvent
        {
            public int MailId;
        }

        public struct OnMailClaimedEvent : IEvent
        {
            public int MailId;
        }
    }

    /// Stored data structure
    public class AppMailData
    {
        public int MailId;
        public int DefId;
        public string Body;
        /// <summary>
        /// Whole number copied from the backend created_at, unlike ExpireAt, which is a DateTime.
        /// </summary>
        public int SentAt;
        public DateTime ExpireAt;
        public bool Seen;
        public bool Claimed;
        public string RewardType;
        public string RewardId;
        public int RewardAmount;
    }

    public class AppMailsData
    {
        public List<AppMailData> Mails;
        public bool NewMails;
        public AppMailsData()
        {
            Mails = new List<AppMailData>();
        }
    }
    
    /// Data model
    public class AppMailsDataModel
    {
        private readonly AppMailsData _data;
        /// <summary>
        /// New-mail flag, set by OnNewMails and cleared by OnMailsDownloaded. Load does not touch
        /// it.
        /// </summary>
        private bool _newMails;

        public AppMailsDataModel()
        {
            _data = new AppMailsData();
        }

        /// <summary>
        /// Replaces the whole list. Mails missing from appMails are dropped, and Seen and Claimed
        /// come back as the backend reports them, overwriting local changes. An empty input leaves
        /// no mails.
        /// </summary>
        public void Load(List<AppMailBackendData> appMails)
        {
            _data.Mails.Clear();

            foreach (var mailData in appMails)
            {
                var appMailData = new AppMailData
                {
                    MailId = mailData.id,
                    DefId = mailData.def_id,
                    Claimed = mailData.claimed,
                    Seen = mailData.seen,
                    RewardId = mailData.reward_id,
                    RewardType = mailData.reward_type,
                    RewardAmount = mailData.reward_amount,
                    ExpireAt = mailData.expire_at,
                    SentAt = mailData.created_at
                };

                _data.Mails.Add(appMailData);
            }
        }
        
        public List<AppMailData> GetMails()
        {
            // Returns the live list, not a copy, so edits by callers change the stored mails.
            return _data.Mails;
        }
        
        /// <summary>
        /// Linear search for the first mail with this id. It returns null when none matches, and
        /// with duplicate ids only the first is found.
        /// </summary>
        public AppMailData GetMail(int mailId)
        {
            AppMailData appMailData = null;
            foreach(var mailData in _data.Mails)
            {
                if (mailData.MailId == mailId)
                {
                    appMailData = mailData;
                    break;
                }
            }

            return appMailData;
        }

        public void SeenMail(int mailId)
        {
            var mailData = GetMail(mailId);
            if (mailData != null)
            {
                mailData.Seen = true;
            }
        }
        
        /// <summary>
        /// The index is found first and removed after the loop, so the list is not changed while
        /// foreach enumerates it. The value -1 marks no match, in which case nothing changes; only
        /// the first mail with a duplicated id is removed.
        /// </summary>
        public void DeleteMail(int mailId)
        {
            int i = 0;
            int index = -1;
            foreach (var data in _data.Mails)
            {
                if (data.MailId == mailId)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if (index != -1)
            {
                _data.Mails.RemoveAt(index);
            }
        }

        /// <summary>
        /// Like SeenMail, an unknown id is ignored and leaves every mail unchanged.
        /// </summary>
        public void ClaimMail(int mailId)
        {
            var mailData = GetMail(mailId);
            if (mailData != null)
            {
                mailData.Claimed = true;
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

        public void OnMailsDownloaded()
        {
            _newMails = false;
        }
    }
}
