/*
 * One row of the recommended-players list. SetFriendData fills name, the power text, and icon from
 * a FriendData and keeps that data with the owning popup's id. The send-request handler publishes
 * both as a SendRequestClickedEvent through EventAggregator, so the backend work happens in
 * whichever listener handles that event.
 */
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using static DalleMex.Multiplayer.FriendRequests;
using static DalleMex.Multiplayer.Friends;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Com = DalleMex.Common;

namespace DalleMex.Presentation
{
	public class RecommendedFriendRowBehaviour : Behaviour
	{
		public PlayerIcon PlayerIcon;
		public TextMeshProUGUI PowerText;
		public TextMeshProUGUI PlayerNameText;
		public Button SendRequestButton;

		/// <summary>
		/// Overwritten on each SetFriendData call, so the click publishes the most recently bound
		/// player.
		/// </summary>
		private FriendData _friendData;
		private Popup _popupId;

		public struct FriendRowClickedEvent : Com.IEvent
		{
			public FriendData FriendData;
			public Popup PopupId;
		}

		public struct SendRequestClickedEvent : Com.IEvent
		{
			public FriendData FriendData;
			public Popup PopupId;
		}

		public void SetFriendData(FriendData friendData, Popup popupId)
		{
			_friendData = friendData;
			PlayerNameText.text = _friendData.Friend.Name;
			PowerText.text = _friendData.Friend.Level.ToFormattedString();
			PlayerIcon.SetData(_friendData.Friend.PlayerIcon,_friendData.Friend.Level);

			// Re-enabled on every bind, so any disabled state left from a previous binding of this
			// row is cleared.
			SendRequestButton.interactable = true;
			
			_popupId = popupId;
		}

		public void OnSendRequestClicked()
		{
			EventAggregator.Trigger(new SendRequestClickedEvent { FriendData = _friendData , PopupId = _popupId });
		}
	}
}
