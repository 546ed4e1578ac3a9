/*
 * One row of the friends list. It shows name, power, icon and an unseen marker, and sets the gift
 * buttons from the friend's GiftReady flag and CanSendGift at the current backend time. Claiming
 * is handled in the row by adding a command and updating the shared Friends model. Sending a gift
 * and clicking the row are published as events carrying the owning popup's id, which
 * FriendsBehaviour compares against its own to filter.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
	public class FriendRowBehaviour : Behaviour
	{
		public PlayerIcon PlayerIcon;
		public TextMeshProUGUI PowerText;
		public TextMeshProUGUI PlayerNameText;
		public TextMeshProUGUI ActivityText;
		public Button ClaimGiftButton;
		public Button SendGiftButton;
		public Image SendActive;
		public Image ClaimActive;
		public Image NotificationIcon;

		private FriendData _friendData;
		/// <summary>
		/// Id of the popup that bound this row, echoed in the row's events so listeners can ignore
		/// rows belonging to other popups.
		/// </summary>
		private Popup _popupId;

		public struct FriendRowClickedEvent : IEvent
		{
			public FriendData FriendData;
			public Popup PopupId;
		}
		
		public struct SendGiftClickedEvent : IEvent
		{
			public FriendData FriendData;
			public Popup PopupId;
		}

		public void SetFriendData(FriendData friendData, Popup popupId)
		{
			_friendData = friendData;
			PlayerNameText.text = _friendData.Friend.Name;
			PowerText.text = _friendData.Friend.Power.ToFormattedString();
			PlayerIcon.SetData(_friendData.Friend.PlayerIcon,_friendData.Friend.Level);
			// Claim is enabled only when a gift is ready; send is enabled only when CanSendGift
			// holds for the backend time read now.
			ClaimGiftButton.interactable = _friendData.GiftReady;
			SendGiftButton.interactable = _friendData.CanSendGift(Context.BackendTime.GetTime());
			// The claim button and its active image are hidden whenever claim is disabled; the
			// send button stays visible, and only its active image follows its enabled state.
			ClaimGiftButton.gameObject.SetActive(ClaimGiftButton.interactable);
			ClaimActive.gameObject.SetActive(ClaimGiftButton.interactable);
			SendActive.gameObject.SetActive(SendGiftButton.interactable);
			_popupId = popupId;
			NotificationIcon.gameObject.SetActive(!_friendData.Seen);
			RefreshSendGiftTime();
		}

		private void RefreshSendGiftTime()
		{
		}

		public void OnClaimGiftClicked()
		{
			// Adds the claim command and marks the gift claimed in the shared model by friend Id;
			// this single-row path passes true to ClaimGift, while the bulk claim in
			// FriendsBehaviour passes false.
			AddCommand(new ClaimFriendGiftCommandInputData
			{
				FriendId = _friendData.Friend.Id 
			},false);
			MultiplayerContext.Friends.ClaimGift(_friendData.Friend.Id,true);
		}

		public void OnSendGiftClicked()
		{
			EventAggregator.Trigger(new SendGiftClickedEvent{FriendData =_friendData, PopupId = _popupId});
		}

		public void OnClicked()
		{
			EventAggregator.Trigger(new FriendRowClickedEvent{FriendData =_friendData,PopupId = _popupId});
		}
	}
}
