/*
 * One row of the friend-requests list. SetRequestData fills name, formatted power, icon and an
 * unseen marker from a FriendRequestData and keeps that data. The accept and reject handlers
 * publish the stored data as events through EventAggregator and leave the backend work to
 * listeners, which here is FriendRequestsBehaviour.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
	public class FriendRequestRowBehaviour : Behaviour
	{
		public PlayerIcon PlayerIcon;
		public TextMeshProUGUI PowerText;
		public TextMeshProUGUI PlayerNameText;
		public Button SendRequestButton;
		public Image NotificationIcon;

		/// <summary>
		/// Overwritten on every SetRequestData call; the scroll list rebinds rows by index, so the
		/// click handlers always send the most recently bound request.
		/// </summary>
		private FriendRequestData _requestedData;

		public struct FriendAcceptEvent : IEvent
		{
			public FriendRequestData FriendData;
		}

		public struct FriendRejectEvent : IEvent
		{
			public FriendRequestData FriendData;
		}
		
		public struct FriendRowClickedEvent : IEvent
		{
			public FriendRequestData FriendData;
			public Popup PopupId;
		}

		public void SetRequestData(FriendRequestData requestData)
		{
			_requestedData = requestData;
			PlayerNameText.text = _requestedData.Friend.Name;
			PowerText.text = _requestedData.Friend.Power.ToFormattedString();
			PlayerIcon.SetData(_requestedData.Friend.PlayerIcon,_requestedData.Friend.Level);
			SendRequestButton.interactable = true;
			// The marker is shown only while the request has not been seen.
			NotificationIcon.gameObject.SetActive(!requestData.Seen);
		}

		public void OnAcceptRequestClicked()
		{
			EventAggregator.Trigger(new FriendAcceptEvent {FriendData = _requestedData });
		}

		public void OnRejectRequestClicked()
		{
			EventAggregator.Trigger(new FriendRejectEvent {FriendData = _requestedData });
		}
	}
}
