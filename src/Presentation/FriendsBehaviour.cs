/*
 * Friends popup that lists the shared Friends model in a LoopScrollRect. It shows the cached list
 * at once, and on activation downloads only the first time or when the model reports new friends,
 * with a guard against overlapping downloads. Row clicks tagged with this popup's id open
 * FriendDetail with IsFriend true. Send-gift events post a command and update the model. Gift
 * events redraw the visible cells, while friend removal refills them. A notification icon reflects
 * the number of unseen friend requests.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using static DalleMex.Multiplayer.Friends;
using static DalleMex.Multiplayer.FriendRequests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class FriendsBehaviour : PopupBehaviour<PopupProperties>
	{
		public Image NotificationIcon;
		public LoopScrollRect ScrollView;

		/// <summary>
		/// Backing list for the scroll cells; RefillCells sets totalCount to its Count, and
		/// OnUpdateCellEvent indexes into it.
		/// </summary>
		private List<FriendData> _allData;
		/// <summary>
		/// False until the first activation, which forces that activation to download.
		/// </summary>
		private bool _wasGet;
		private double _lastUpdate;
		private int _clickedFriend;
		/// <summary>
		/// True from sending the friends request until OnFriendsObtained; it blocks a duplicate
		/// request and a duplicate one-time listener.
		/// </summary>
		private bool _waitingForDownload;
		
		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.Friends;
			// Shows the model's cached friends before any download completes.
			_allData = MultiplayerContext.Friends.GetFriends();
			RefillCells();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			
			LoopScrollModel scrollModel = GetComponent<LoopScrollModel>();
			scrollModel.UpdateCellEvent += OnUpdateCellEvent;

			EventAggregator.Register<FriendRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Register<FriendRowBehaviour.SendGiftClickedEvent>(OnSendGiftClicked);
			EventAggregatorMultiplayer.Register<NewFriendEvent>(OnNewFriendEvent);
			EventAggregatorMultiplayer.Register<FriendRemovedEvent>(OnFriendRemovedEvent);
			EventAggregatorMultiplayer.Register<GiftClaimedEvent>(OnGiftClaimedEvent);
			EventAggregatorMultiplayer.Register<GiftSendedEvent>(OnGiftSendedEvent);
			EventAggregatorMultiplayer.Register<FriendRequestSeenEvent>(OnFriendRequestHandler);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			
			LoopScrollModel scrollModel = GetComponent<LoopScrollModel>();
			scrollModel.UpdateCellEvent -= OnUpdateCellEvent;
			
			EventAggregator.Unregister<FriendRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Unregister<FriendRowBehaviour.SendGiftClickedEvent>(OnSendGiftClicked);
			EventAggregatorMultiplayer.Unregister<NewFriendEvent>(OnNewFriendEvent);
			EventAggregatorMultiplayer.Unregister<FriendRemovedEvent>(OnFriendRemovedEvent);
			EventAggregatorMultiplayer.Unregister<GiftClaimedEvent>(OnGiftClaimedEvent);
			EventAggregatorMultiplayer.Unregister<GiftSendedEvent>(OnGiftSendedEvent);
			EventAggregatorMultiplayer.Unregister<FriendRequestSeenEvent>(OnFriendRequestHandler);
		}

		private void OnUpdateCellEvent(Transform cell, int index)
		{
			var row = cell.GetComponent<FriendRowBehaviour>();
			// Passes this popup's id so the row's click and send events carry it back to
			// OnFriendRowClicked and OnSendGiftClicked.
			row.SetFriendData(_allData[index],PopupId);
		}

		private void RefillCells()
		{
			ScrollView.totalCount = _allData.Count;
			ScrollView.RefillCells();
		}

		private void RefreshCells()
		{
			// Redraws existing cells without changing totalCount; used when gift state changes but
			// the list size does not.
			ScrollView.RefreshCells();
		}

		private void OnFriendRowClicked(FriendRowBehaviour.FriendRowClickedEvent evt)
		{
			if(evt.PopupId == PopupId)
			{
				// An unseen friend is marked seen on the backend (no callback) and in the model
				// before the detail popup opens.
				if (!evt.FriendData.Seen)
				{
					MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendSeenPostRequest>(new FriendSeenPostRequestData()
					{
						FriendId = evt.FriendData.Friend.Id
					});
					MultiplayerContext.Friends.SeenFriend(evt.FriendData.Friend.Id);
				}
				Context.PopupModel.OpenPopup(Popup.FriendDetail, new FriendDetailBehaviour.OpenProperties { FriendData = evt.FriendData, IsFriend = true});
			}
		}

		private void OnNewFriendEvent(NewFriendEvent evt)
		{
			// New-friend pushes download only while the popup is active; otherwise the next
			// activation checks HasNewFriends instead.
			if (IsActive)
			{
				DownloadFriends();
			}
		}

		private void OnFriendRemovedEvent(FriendRemovedEvent evt)
		{
			RefillCells();
		}

		private void DownloadFriends()
		{
			if (!_waitingForDownload)
			{
				_waitingForDownload = true;
				EventAggregatorMultiplayer.RegisterOnce<FriendsGetRequest.FriendsObtainedEvent>(OnFriendsObtained);
				MultiplayerContext.BackendRequestsModel.SendGetRequest<FriendsGetRequest>();
			}
		}

		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);
			// Downloads on the first activation or when the model reports new friends; otherwise
			// the cached list stays on screen.
			if (MultiplayerContext.Friends.HasNewFriends() || !_wasGet)
			{
				_wasGet = true;
				DownloadFriends();
			}
			var prices = new List<Price>
			{
				new Price
				{
					Id = 12,
					Type =  PriceType.Currencies
				}
			};
			ShowCurrenciesFromPrice(prices);

			RefreshFriendsNotifications();
		}

		private void RefreshFriendsNotifications()
		{
			var numberOfUnseen = MultiplayerContext.FriendRequests.GetNumberOfUnseen();
			// Shown when at least one request is unseen: a count of 3 shows it, 0 hides it.
			NotificationIcon.gameObject.SetActive(numberOfUnseen > 0);
		}

		private void OnFriendRequestHandler(FriendRequestSeenEvent evt)
		{
			RefreshFriendsNotifications();
		}

		private void OnFriendsObtained(FriendsGetRequest.FriendsObtainedEvent evt)
		{
			_waitingForDownload = false;
			// Loads the model first, then takes its list, refills the view, and finally reports
			// the download as finished to the model.
			MultiplayerContext.Friends.LoadFriends(evt.Friends);
			_allData = MultiplayerContext.Friends.GetFriends();
			RefillCells();
			MultiplayerContext.Friends.OnFriendsDownloaded();
		}

		private void OnGiftSendedEvent(GiftSendedEvent evt)
		{
			RefreshCells();
		}

		private void OnGiftClaimedEvent(GiftClaimedEvent evt)
		{
			RefreshCells();
		}

		private void OnSendGiftClicked(FriendRowBehaviour.SendGiftClickedEvent evt)
		{
			// Posted without a response callback; the model is updated immediately rather than
			// after the backend answers.
			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendSendGiftPostRequest>(new FriendSendGiftData()
			{
				FriendId = evt.FriendData.Friend.Id
			});
			MultiplayerContext.Friends.SendGift(evt.FriendData.Friend.Id, true);
		}

		public void OnAddClicked()
		{
			PopupModel.OpenPopup<PopupProperties>(Popup.AddFriend, null);
		}

		public void OnClaimAndSendClicked()
		{
			// Ids are collected during the walk over _allData, and the send commands are issued in
			// a second loop after the walk ends.
			var sendList = new List<int>();
			
			foreach (FriendData data in _allData)
			{
				var id = data.Friend.Id;
				// Backend time is read again for each friend before checking CanSendGift.
				var time = Context.BackendTime.GetTime();
				
				if (data.CanSendGift(time))
				{
					sendList.Add(id);
				}
				// The send and claim checks are independent, so one friend can be both sent a gift
				// and have one claimed in the same pass.
				if (data.GiftReady)
				{
					AddCommand(new ClaimFriendGiftCommandInputData
					{
						FriendId = id 
					},false);
					
					MultiplayerContext.Friends.ClaimGift(id,false);
				}
			}
			
			foreach (var sendId in sendList)
			{
				MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendSendGiftPostRequest>(new FriendSendGiftData()
				{
					FriendId = sendId
				});
				MultiplayerContext.Friends.SendGift(sendId, true);
			}
			
			// A single redraw at the end updates every visible row after all claims and sends.
			RefreshCells();
		}

	}
}
