/*
 * Friend-suggestion panel that fills a recycling scroll with players from either the backend's
 * recommended list or the search results published by FindFriendBehaviour. Show opens the panel
 * and requests recommendations. While that request is pending, search results are ignored so the
 * pending reply decides the list. Sending a friend request from a row disables interaction until
 * the backend answers, then records the sent request and removes that player from the list.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Multiplayer;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class RecommendedFriendsBehaviour : Behaviour
	{
		public UnityEngine.UI.LoopScrollRect ScrollView;
		private List<FriendData> _allData;
		/// <summary>
		/// True from Show's request until the recommended list arrives; it blocks duplicate
		/// requests and makes OnPlayersObtained skip search results in the meantime.
		/// </summary>
		private bool _waitingForBackendResponse;
		private PlayerDetailData _friendClicked;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			_allData = new List<FriendData>();

			// Refilling with an empty list leaves the scroll with zero cells until data arrives.
			RefillCells();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();

			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent += OnUpdateCellEvent;

			EventAggregator.Register<RecommendedFriendRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Register<RecommendedFriendRowBehaviour.SendRequestClickedEvent>(OnSendRequestClicked);
			EventAggregator.Register<FindFriendBehaviour.PlayersObtainedEvent>(OnPlayersObtained);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();

			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent -= OnUpdateCellEvent;

			EventAggregator.Unregister<RecommendedFriendRowBehaviour.FriendRowClickedEvent>(OnFriendRowClicked);
			EventAggregator.Unregister<RecommendedFriendRowBehaviour.SendRequestClickedEvent>(OnSendRequestClicked);
			EventAggregator.Unregister<FindFriendBehaviour.PlayersObtainedEvent>(OnPlayersObtained);
		}

		private void OnUpdateCellEvent(Transform cell, int index)
		{
			var behaviour = cell.GetComponent<RecommendedFriendRowBehaviour>();
			behaviour.SetFriendData(_allData[index], Popup.AddFriend);
		}

		private void RefillCells()
		{
			ScrollView.totalCount = _allData.Count;
			ScrollView.RefillCells();
		}

		private void OnFriendRowClicked(RecommendedFriendRowBehaviour.FriendRowClickedEvent evt)
		{
			// Only events carrying Popup.AddFriend, the id every row here receives in
			// OnUpdateCellEvent, open the friend detail; events with any other id are ignored.
			if (evt.PopupId == Popup.AddFriend)
			{
				Context.PopupModel.OpenPopup(Popup.FriendDetail, new FriendDetailBehaviour.OpenProperties() { FriendData = evt.FriendData });
			}
		}

		private void OnSendRequestClicked(RecommendedFriendRowBehaviour.SendRequestClickedEvent evt)
		{
			IsInteractable = false;
			// Interaction stays off until OnFriendProposal runs, and the clicked player is kept in
			// a field so the response handler can use it.
			_friendClicked = evt.FriendData.Friend;

			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendProposalPostRequest>(new FriendProposalData() { FriendId = evt.FriendData.Friend.Id }, OnFriendProposal);
		}

		private void OnFriendProposal(object sender, Libraries.Backend.PostCommandRespondedEventArgs e)
		{
			IsInteractable = true;

			// The request is recorded and the row removed on every response. A failure with error
			// code 20000 also calls Friends.OnNewFriends, and any failure logs a warning.
			MultiplayerContext.SentRequests.AddNewRequest(_friendClicked.Id, true);

			OnRemoveRecommendedFriend(_friendClicked.Id);

			_friendClicked = null;

			if (!e.Response.Success)
			{
				if (e.Response.Error.Code == 20000)
				{
					MultiplayerContext.Friends.OnNewFriends();
				}
				
				Log.Warning("Send friend request failed");
			}
		}

		private void OnRemoveRecommendedFriend(int friendId)
		{
			// Finds the first entry with that id; e.g. ids [5, 9, 12] and friendId 9 give index 1,
			// which leaves two cells after the refill. An id that is not in the list changes
			// nothing.
			int counter = -1;
			int idToRemove = -1;
			foreach (var friendData in _allData)
			{
				counter++;
				if (friendData.Friend.Id == friendId)
				{
					idToRemove = counter;
					break;
				}
			}
			if (idToRemove != -1)
			{
				_allData.RemoveAt(idToRemove);
				RefillCells();
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);

			if (!_waitingForBackendResponse)
			{
				_waitingForBackendResponse = true;
				EventAggregatorMultiplayer.RegisterOnce<FriendsRecommendedGetRequest.FriendRecommendedObtainedEvent>(OnFriendRecommendedObtained);
				MultiplayerContext.BackendRequestsModel.SendGetRequest<FriendsRecommendedGetRequest>();
			}
		}

		private void OnFriendRecommendedObtained(FriendsRecommendedGetRequest.FriendRecommendedObtainedEvent evt)
		{
			_waitingForBackendResponse = false;
			_allData.Clear();

			// Each recommended player becomes a FriendData holding only an id, name and level.
			foreach (var data in evt.Players)
			{
				FriendData fdata = new FriendData();
				
				fdata.Friend = new PlayerDetailData()
				{
					Id		= data.id,
					Name	= data.name,
					Level	= data.level
				};
				_allData.Add(fdata);
			}

			RefillCells();
		}

		private void OnPlayersObtained(FindFriendBehaviour.PlayersObtainedEvent evt)
		{
			if (!_waitingForBackendResponse)
			{
				_allData.Clear();

				foreach (var data in evt.Players)
				{
					FriendData fdata = new FriendData();
					
					fdata.Friend = new PlayerDetailData()
					{
						Id		= data.id,
						Name	= data.name,
						Level	= data.level
					};
					_allData.Add(fdata);
				}

				RefillCells();
			}
		}


		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
