/*
 * Scrollable list of incoming friend requests backed by the shared FriendRequests model. Rows are
 * bound through the LoopScrollModel cell event, which passes each index's entry from _allData to a
 * row. Show starts a download the first time it runs or when the model reports new requests. The
 * download is guarded by _waitingForDownload and completes in OnRequestsObtained, which loads the
 * model, takes its list and refills the view. Accept and reject events from rows send post
 * commands with input disabled until the response arrives; on success the request is removed from
 * the model.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using static DalleMex.Multiplayer.FriendRequests;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class FriendRequestsBehaviour : Behaviour
	{
		public LoopScrollRect ScrollView;

		/// <summary>
		/// Backing list for the scroll cells; OnUpdateCellEvent indexes into it, so RefillCells
		/// sets totalCount to its Count. It starts empty and is replaced by the model's list after
		/// each download.
		/// </summary>
		private List<FriendRequestData> _allData;
		/// <summary>
		/// False until the first Show, which forces that first Show to download even when the model
		/// reports no new requests.
		/// </summary>
		private bool _wasGet;
		/// <summary>
		/// Player whose accept or reject is pending. Response callbacks receive only the response,
		/// so they read the Id from here and then reset it to null.
		/// </summary>
		private PlayerDetailData _friendClicked;
		/// <summary>
		/// True from sending the get request until OnRequestsObtained runs. It stops a second
		/// request, and a second one-time listener, while one is in flight.
		/// </summary>
		private bool _waitingForDownload;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			_allData = new List<FriendRequestData>();
			// With the empty list this sets totalCount to 0, so no rows are drawn before the first
			// download.
			RefillCells();
		}

		protected override void RegisterEvents()
		{
			// Every handler added here is removed with the same delegate in UnregisterEvents; keep
			// the two lists matched when adding events.
			base.RegisterEvents();
			LoopScrollModel model = GetComponent<LoopScrollModel>();
			model.UpdateCellEvent+= OnUpdateCellEvent;
			
			EventAggregator.Register<FriendRequestRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Register<FriendRequestRowBehaviour.FriendAcceptEvent>(FriendAcceptEvent);
			EventAggregator.Register<FriendRequestRowBehaviour.FriendRejectEvent>(FriendRejectEvent);

			EventAggregatorMultiplayer.Register<FriendRequestRemovedEvent>(OnRemoveRequestFriend);
			EventAggregatorMultiplayer.Register<FriendRequestAddedEvent>(OnFriendRequestAdded);
			EventAggregatorMultiplayer.Register<NewFriendRequestEvent>(OnNewFriendRequest);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			LoopScrollModel model = GetComponent<LoopScrollModel>();
			model.UpdateCellEvent-= OnUpdateCellEvent;
			
			EventAggregator.Unregister<FriendRequestRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Unregister<FriendRequestRowBehaviour.FriendAcceptEvent>(FriendAcceptEvent);
			EventAggregator.Unregister<FriendRequestRowBehaviour.FriendRejectEvent>(FriendRejectEvent);
			
			EventAggregatorMultiplayer.Unregister<FriendRequestRemovedEvent>(OnRemoveRequestFriend);
			EventAggregatorMultiplayer.Unregister<FriendRequestAddedEvent>(OnFriendRequestAdded);
			EventAggregatorMultiplayer.Unregister<NewFriendRequestEvent>(OnNewFriendRequest);
		}

		private void OnUpdateCellEvent(UnityEngine.Transform cell, int index)
		{
			var row = cell.GetComponent<FriendRequestRowBehaviour>();
			row.SetRequestData(_allData[index]);
		}

		private void RefillCells()
		{
			ScrollView.totalCount = _allData.Count;
			ScrollView.RefillCells();
		}

		private void OnFriendRowClicked(FriendRequestRowBehaviour.FriendRowClickedEvent evt)
		{
			// Only clicks tagged with the AddFriend popup id are handled; clicks tagged with any
			// other id are ignored.
			if(evt.PopupId == Popup.AddFriend)
			{
				var requestData = evt.FriendData;
				// An unseen request is marked seen on the backend (no response callback) and in
				// the local model before the detail popup opens.
				if (!evt.FriendData.Seen)
				{
					MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendProposalSeenPostRequest>(new FriendProposalSeenPostRequestData()
					{
						FriendId = evt.FriendData.Friend.Id
					});
					MultiplayerContext.FriendRequests.SeenRequest(evt.FriendData.Friend.Id);
				}
				// Builds a FriendData with no gift state from the request's player fields because
				// the detail popup takes FriendData. IsFriend is left false, so the popup shows
				// its Add button.
				var friendData = new FriendData()
				{
					GiftSentAt = null,
					GiftReady = false,
					Friend = new PlayerDetailData()
					{
						Id = requestData.Friend.Id,
						Name = requestData.Friend.Name,
						PlayerIcon = requestData.Friend.PlayerIcon,
						Level = requestData.Friend.Level,
						Power = requestData.Friend.Power,
						GuildName = requestData.Friend.GuildName
					}
				};

				Context.PopupModel.OpenPopup(Popup.FriendDetail, new FriendDetailBehaviour.OpenProperties { FriendData = friendData });
			}
		}

		private void FriendRejectEvent(FriendRequestRowBehaviour.FriendRejectEvent evt)
		{
			IsInteractable = false;
			_friendClicked = evt.FriendData.Friend;
			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendRejectPostRequest>(new FriendRejectData()
			{
				FriendId = evt.FriendData.Friend.Id
			},OnFriendReject);
		}

		private void OnFriendReject(object sender, PostCommandRespondedEventArgs e)
		{
			IsInteractable = true;
			if (e.Response.Success)
			{
				// The local list changes only after the backend confirms; on failure the request
				// stays listed and a warning is logged.
				MultiplayerContext.FriendRequests.RemoveFriendRequest(_friendClicked.Id);
			}
			else
			{
				Log.Warning("reject friend request failed");
			}
			_friendClicked = null;
		}

		private void FriendAcceptEvent(FriendRequestRowBehaviour.FriendAcceptEvent evt)
		{
			IsInteractable = false;
			_friendClicked = evt.FriendData.Friend;
			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendAcceptPostRequest>(new FriendAcceptData()
			{
				FriendId = evt.FriendData.Friend.Id
			},OnFriendAccept);
		}

		private void OnFriendAccept(object sender, PostCommandRespondedEventArgs e)
		{
			IsInteractable = true;
			if (e.Response.Success)
			{
				// On success the request leaves the request list, the shared Friends model is
				// notified, and a FriendRequestAddedEvent is triggered.
				MultiplayerContext.FriendRequests.RemoveFriendRequest(_friendClicked.Id);
				MultiplayerContext.Friends.OnNewFriends(); 
				EventAggregator.Trigger<FriendRequestAddedEvent>();
			}
			else
			{
				Log.Warning("remove friend request failed");
			}
			_friendClicked = null;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			// Downloads on the first Show or when the model reports new requests; otherwise the
			// rows keep the data from the last download.
			if (MultiplayerContext.FriendRequests.HasNewRequests()||!_wasGet)
			{
				_wasGet = true;
				DownloadRequests();
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		private void OnNewFriendRequest(NewFriendRequestEvent evt)
		{
			DownloadRequests();
		}

		/// <summary>
		/// Example: a NewFriendRequestEvent arriving while a download is pending finds
		/// _waitingForDownload true and does nothing; the pending response supplies the list.
		/// </summary>
		private void DownloadRequests()
		{
			if (!_waitingForDownload)
			{
				_waitingForDownload = true;
				// The one-time listener is registered before the request is sent, so it is in
				// place when the obtained event fires.
				EventAggregatorMultiplayer.RegisterOnce<FriendsRequestsGetRequest.FriendRequestsObtainedEvent>(OnRequestsObtained);
				MultiplayerContext.BackendRequestsModel.SendGetRequest<FriendsRequestsGetRequest>();
			}
		}

		private void OnRequestsObtained(FriendsRequestsGetRequest.FriendRequestsObtainedEvent evt)
		{
			_waitingForDownload = false;
			MultiplayerContext.FriendRequests.Load(evt.FriendRequests);
			// _allData now refers to the list returned by the model after loading, and the refill
			// resizes the view to it.
			_allData = MultiplayerContext.FriendRequests.GetRequests();
			RefillCells();
			MultiplayerContext.FriendRequests.OnRequestsDownloaded();
			
			
		}

		private void OnRemoveRequestFriend(FriendRequestRemovedEvent evt)
		{
			// A full refill rather than a redraw is used because a removal changes the row count.
			RefillCells();
		}

		private void OnFriendRequestAdded(FriendRequestAddedEvent evt)
		{
			RefillCells();
		}
	}
}
