/*
 * Shows the system mailbox as a recycled scroll list, with a detail panel for one selected mail.
 * Show draws the mails cached in the AppMails model right away. On the first show, or when the
 * model flags new mails, it also asks the backend for them, and the reply reloads the list and
 * selects its first entry. Cells are filled through the LoopScrollModel UpdateCellEvent, which
 * reads _allData and highlights the entry matching _selectedItemData. Showing a mail marks it
 * seen, rebuilds its reward icons and switches between the claim and delete buttons. Claim and
 * delete actions send backend commands and update the model before redrawing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.CatsApplication;

namespace DalleMex.Presentation
{
    public class AppMailsTabBehaviour : TabBehaviour
    {
        public LoopScrollRect LoopScroll = null!;
        public TextMeshProUGUI EmptyMailboxText = null!;
        public GameObject MailPanel = null!;
        public Image NotificationIcon = null!;

        public TextMeshProUGUI FromText = null!;
        public TextMeshProUGUI DateText = null!;
        public TextMeshProUGUI NameText = null!;
        public TextMeshProUGUI DateValueText = null!;
        public TextMeshProUGUI BodyText = null!;
        public TextMeshProUGUI ClaimedText = null!;
        public TextMeshProUGUI ExpiresText = null!;
        public TextMeshProUGUI ExpiresValueText = null!;
        public Transform RewardsContainer = null!;
        /// <summary>
        /// Reward icons currently placed in RewardsContainer for the shown mail; ShowDetail returns
        /// every one to its pool before creating the next set.
        /// </summary>
        private List<IRewardIcon> _rewardIcons = null!;
        public TextButtonElement ClaimButton = null!;
        public TextButtonElement DeleteButton = null!;


        /// <summary>
        /// Mail list as last read from the AppMails model; scroll cell index i maps to _allData[i],
        /// so totalCount is reset from its Count before every refresh.
        /// </summary>
        private List<AppMailData> _allData = null!;
        /// <summary>
        /// Mail shown in the detail panel, or null while the panel is hidden; ShowDetail sets it
        /// and HideDetail clears it.
        /// </summary>
        private AppMailData? _selectedItemData;
        /// <summary>
        /// Becomes true on the first Show, so the backend is asked for mails at least once per tab
        /// instance even when the model flags nothing new.
        /// </summary>
        private bool _wasGet = false;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            // Starts with an empty list and hidden detail so that Show and the cell callbacks have
            // non-null state before any data arrives.
            _allData = new List<AppMailData>();
            _rewardIcons = new List<IRewardIcon>();
            HideDetail();
            _selectedItemData = null;
        }

        /// <summary>
        /// Redraws the cells already placed and updates the badge; used when selection or
        /// seen/claimed state changes but the list is not replaced.
        /// </summary>
        private void RefreshCells()
        {
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefreshCells();
            RefreshNotifications();
        }

        /// <summary>
        /// Rebuilds the cells starting at item offset and updates the badge; used after the list is
        /// replaced or shrinks.
        /// </summary>
        private void RefillCells(int offset = 0)
        {
            LoopScroll.totalCount = _allData.Count;
            LoopScroll.RefillCells(offset);
            RefreshNotifications();
        }

        public override void Show()
        {
            base.Show();
            
            // Cached mails are read first so the list is drawn at once, even while the fetch below
            // is still pending.
            _allData = MultiplayerContext.AppMails.GetMails();
            // In the fetch case the reply handler selects the first mail, so the detail is
            // refreshed here only in the cached case.
            if (MultiplayerContext.AppMails.HasNewMails() || !_wasGet)
            {
                _wasGet = true;
                // The handler is registered before the request is sent, so the reply cannot arrive
                // with nothing listening.
                EventAggregatorMultiplayer.RegisterOnce<AppMailsGetRequest.AppMailsObtainedEvent>(OnAppMailsObtained);
                MultiplayerContext.BackendRequestsModel.SendGetRequest<AppMailsGetRequest>();
            }
            else
            {
                RefreshDetail();
            }

            // Runs in both branches so the cached list is drawn whether or not a fetch was
            // started.
            RefillCells();
        }

        private void RefreshDetail()
        {
            // Selects the first mail in the list, or shows the empty text when there are none.
            if (_allData.Count > 0)
            {
                ShowDetail(_allData[0]);
            }
            else
            {
                HideDetail();
            }
        }

        private void OnAppMailsObtained(AppMailsGetRequest.AppMailsObtainedEvent evt)
        {
            // The reply is loaded into the model and the list is re-read from it, so _allData and
            // the model hold the same data.
            MultiplayerContext.AppMails.Load(evt.AppMails);
            _allData = MultiplayerContext.AppMails.GetMails();
            
            RefreshDetail();
            RefillCells();

            // Called only after the view has been redrawn from the loaded data.
            MultiplayerContext.AppMails.OnMailsDownloaded();
        }
    
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventAggregatorMultiplayer.Register<AppMails.MailDeletedEvent>(OnDeleteMail);
            EventAggregatorMultiplayer.Register<AppMails.MailSeenEvent>(OnMailChanged);
            EventAggregatorMultiplayer.Register<AppMails.OnMailClaimedEvent>(OnMailClaimed);
            EventAggregator.Register<AppMailBehaviour.OnAppMailClickedEvent>(OnMailIconClicked);
            // Cells are filled through the LoopScrollModel on this same GameObject, so that
            // component has to be present there.
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent += OnUpdateCellEvent;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventAggregatorMultiplayer.Unregister<AppMails.MailDeletedEvent>(OnDeleteMail);
            EventAggregatorMultiplayer.Unregister<AppMails.MailSeenEvent>(OnMailChanged);
            EventAggregatorMultiplayer.Unregister<AppMails.OnMailClaimedEvent>(OnMailClaimed);
            EventAggregator.Unregister<AppMailBehaviour.OnAppMailClickedEvent>(OnMailIconClicked);
            LoopScrollModel loopScrollModel = this.GetComponent<LoopScrollModel>();
            loopScrollModel.UpdateCellEvent -= OnUpdateCellEvent;
        }

        private void OnMailClaimed(AppMails.OnMailClaimedEvent evt)
        {
            // Redraws the detail only when the claimed mail is the one shown, so the claimed label
            // and the buttons switch.
            if (_selectedItemData != null && evt.MailId == _selectedItemData.MailId)
            {
                ShowDetail(_selectedItemData);
            }
        }

        private void OnMailChanged(AppMails.MailSeenEvent evt)
        {
            // Seen state changes the cell look and the badge, so the cells are refreshed before
            // the detail is redrawn.
            if (_selectedItemData != null && evt.MailId == _selectedItemData.MailId)
            {
                RefreshCells();
                ShowDetail(_selectedItemData);
            }
        }

        private void OnDeleteMail(AppMails.MailDeletedEvent evt)
        {
            // Only rebuilds the list; the local delete paths choose the new selection in
            // RefreshAfterDelete.
            RefillCells();
        }

        private bool CanProcessEvents()
        {
            // Click events come through the shared aggregator, so they are ignored unless both
            // this tab and its parent are active.
            return _parent!.IsActive && IsActive;
        }

        protected override void Localize()
        {
            EmptyMailboxText.text = "Your Mailbox is currently empty";
            FromText.text = "From:";
            DateText.text = "Date:";
            ClaimedText.text = "Claimed";
            ExpiresText.text = "Expires in";
        }
    
        private void OnUpdateCellEvent(Transform cell, int index)
        {
            AppMailBehaviour appMailBehaviour = cell.GetComponent<AppMailBehaviour>();
            // index comes from the scroll rect and stays below totalCount, which is kept equal to
            // _allData.Count.
            bool isSelected = _selectedItemData != null && _allData[index].MailId == _selectedItemData.MailId;
            appMailBehaviour.SetMailData(_allData[index], isSelected);
        }

        private void OnMailIconClicked(AppMailBehaviour.OnAppMailClickedEvent evt)
        {
            if (CanProcessEvents())
            {
                AppMailData appMailData = evt.AppMailData;
                // ShowDetail runs first so _selectedItemData is already updated when the cells
                // redraw their highlight.
                ShowDetail(appMailData);
                RefreshCells();
            }
        }

        private void ShowDetail(AppMailData appMailData)
        {
            _selectedItemData = appMailData;
            EmptyMailboxText.gameObject.SetActive(false);
            MailPanel.SetActive(true);
            
            DateValueText.text = TimeUtils.FormatDate(_selectedItemData.SentAt, true);
            NameText.text = "System Mail";
            BodyText.text = _selectedItemData.Body;
            int secondsTimeout = 0;
            if (secondsTimeout < 0)
            {
                secondsTimeout = 0;
            }
            
            ExpiresValueText.text = TimeUtils.FormatExpiresTime(secondsTimeout);

            // The seen command and the model update happen only for an unseen mail, so reopening a
            // mail that was already seen sends nothing.
            if (!_selectedItemData.Seen)
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<MailSeenPostRequest>(new MailSeenPostRequestData() { MailId = _selectedItemData.MailId });
                MultiplayerContext.AppMails.SeenMail(_selectedItemData.MailId);
            }
            
            // Old icons go back to the pool before the new ones are made, so RewardsContainer
            // holds only the current mail's rewards.
            foreach (IRewardIcon rewardIcon in _rewardIcons)
            {
                rewardIcon.ReturnToPool();
            }
            _rewardIcons.Clear();
            
            List<Reward> rewards = MultiplayerContext.AppMails.GetRewards(_selectedItemData.MailId);
            foreach (var reward in rewards)
            {
                IRewardIcon rewardIcon = Context.RewardIconModel.CreateRewardIcon(this.PresentationContext.Pools, RewardsContainer, reward, Popup.Mails);
                _rewardIcons.Add(rewardIcon);
            }
            
            // A claimed mail shows the delete button and hides claim, and an unclaimed mail the
            // reverse, so delete is offered here only after claiming.
            ClaimedText.gameObject.SetActive(_selectedItemData.Claimed);
            if (_selectedItemData.Claimed)
            {
                ClaimButton.Hide();
                DeleteButton.Show();
            }
            else
            {
                ClaimButton.Show();
                DeleteButton.Hide();
            }
        }

        private void HideDetail()
        {
            // Clearing the selection also removes the highlight on the next cell refresh.
            _selectedItemData = null;
            EmptyMailboxText.gameObject.SetActive(true);
            MailPanel.SetActive(false);
        }

        private void RefreshNotifications()
        {
            // Starts from the model's unseen count and adds one for each unseen mail in _allData;
            // for example, a model count of 1 with two unseen mails listed gives 3, and the badge
            // shows for any total above zero.
            int unseenCount = MultiplayerContext.AppMails.GetNumberOfUnseen();

            foreach (AppMailData mail in _allData)
            {
                if (!mail.Seen)
                {
                    unseenCount++;
                }
            }

            NotificationIcon.gameObject.SetActive(unseenCount > 0);
        }
        
        private void RefreshAfterDelete()
        {
            // After a delete, the last remaining mail is selected, or the detail is hidden when
            // none remain.
            if (_allData.Count > 0)
            {
                ShowDetail(_allData[^1]);
            }
            else
            {
                HideDetail();
            }

            // The refill starts at offset _allData.Count, the current end of the list.
            RefillCells(_allData.Count);
        }

        /// <summary>
        /// Queues one claim command for each unclaimed mail, marks each one claimed in the model
        /// and merges all their rewards for a single popup. For example, with three mails of which
        /// one is already claimed, two commands are sent and the popup lists the rewards of those
        /// two. When nothing is claimed, no redraw happens and no popup opens.
        /// </summary>
        public void OnClaimAll()
        {
            RewardsDictionary allRewards = new RewardsDictionary();
            int claimedCount = 0;
            
            foreach (AppMailData appMailData in _allData)
            {
                if (!appMailData.Claimed)
                {
                    List<Reward> rewards = MultiplayerContext.AppMails.GetRewards(appMailData.MailId);
                    AddCommand(new ClaimMailCommandInputData { MailId = appMailData.MailId, Rewards = rewards });
                    MultiplayerContext.AppMails.ClaimMail(appMailData.MailId);
                    allRewards.AddRewards(rewards);
                    claimedCount++;
                }
            }
            
            if (claimedCount > 0)
            {
                RefreshCells();
                Context.PopupModel.OpenPopup(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties{Rewards = allRewards, ReadOnly = false, ShowDoubleClaim= false});
            }
        }
    
        public void OnClaimClicked()
        {
            // Does nothing without a selection; otherwise it queues the claim for the shown mail
            // and opens the rewards popup with only that mail's rewards.
            if (_selectedItemData != null)
            {
                List<Reward> rewards = MultiplayerContext.AppMails.GetRewards(_selectedItemData.MailId);
                AddCommand(new ClaimMailCommandInputData { MailId = _selectedItemData.MailId, Rewards = rewards });
                RewardsDictionary wrap = new RewardsDictionary();
                wrap.AddRewards(rewards);
                Context.PopupModel.OpenPopup(Popup.RewardsList, new RewardsListBehaviour.RewardsListProperties{Rewards = wrap, ReadOnly = false, ShowDoubleClaim= false});
            }
        }

        public void OnDeleteClicked()
        {
            // The backend delete is sent and the mail is removed from the model before
            // RefreshAfterDelete picks the next selection.
            if (_selectedItemData != null)
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<MailDeletePostRequest>(
                    new MailDeletePostRequestData { MailId = _selectedItemData.MailId });
                MultiplayerContext.AppMails.DeleteMail(_selectedItemData.MailId);
                RefreshAfterDelete();
            }
        }

        public void OnDeleteClaimed()
        {
            // Claimed mails are gathered first, so the loop over _allData finishes before any
            // DeleteMail call runs.
            List<AppMailData> claimedMails = new List<AppMailData>();
            foreach (AppMailData appMailData in _allData)
            {
                if (appMailData.Claimed)
                {
                    claimedMails.Add(appMailData);
                }
            }

            foreach (AppMailData appMailData in claimedMails)
            {
                MultiplayerContext.BackendRequestsModel.SendPostCommand<MailDeletePostRequest>(
                    new MailDeletePostRequestData { MailId = appMailData.MailId });
                MultiplayerContext.AppMails.DeleteMail(appMailData.MailId);
            }
            // Runs even when no mail was claimed, which re-selects the last mail.
            RefreshAfterDelete();
        }
    }
}
