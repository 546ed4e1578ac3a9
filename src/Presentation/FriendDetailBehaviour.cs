/*
 * Popup that shows one player's icon, name and formatted power, with either an Add or a Delete
 * button depending on whether the opener marked the player as a friend. Activation stores the
 * FriendData, and the button handlers later read its Id to send a remove or proposal post command.
 * Input is disabled while a command is pending and re-enabled in its response callback. A remove
 * response drops the friend from the shared Friends list and closes the popup. A proposal response
 * records the sent request locally and logs a warning if the backend reports failure.
 */
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using Utils;

namespace DalleMex.Presentation
{
	public class FriendDetailBehaviour : PopupBehaviour<FriendDetailBehaviour.OpenProperties>
	{
		public PlayerIcon PlayerIcon;
		public TextMeshProUGUI PlayerNameText;
		public TextMeshProUGUI PowerText;
		public TextButtonElement AddButton;
		public TextButtonElement DeleteButton;

		private FriendData _friendData;

		public class OpenProperties : PopupProperties
		{
			public FriendData FriendData;
			public bool IsFriend;
		}

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.FriendDetail;
		}

		protected override void OnActivateStarted(OpenProperties properties)
		{
			base.OnActivateStarted(properties);
			// Kept in a field because the click handlers and their response callbacks read the
			// friend's Id after activation.
			_friendData = properties.FriendData;
			PlayerIcon.SetData(_friendData.Friend.PlayerIcon,_friendData.Friend.Level);
			PlayerNameText.text = _friendData.Friend.Name;
			PowerText.text = _friendData.Friend.Power.ToFormattedString();
			// Exactly one of the two buttons is visible. IsFriend true shows Delete; false shows
			// Add, and false is what openers that leave it unset get, such as
			// FriendRequestsBehaviour.
			AddButton.gameObject.SetActive(!properties.IsFriend);
			DeleteButton.gameObject.SetActive(properties.IsFriend);
		}

		private void OnFriendRemove(object sender, PostCommandRespondedEventArgs e)
		{
			// Runs when the remove command responds: re-enables the input disabled in
			// OnDeleteFriendClicked, removes the friend from the shared Friends model by Id, then
			// closes this popup.
			IsInteractable = true;
			MultiplayerContext.Friends.RemoveFriend(_friendData.Friend.Id);
			OnCloseButtonClicked();
		}

		private void OnFriendProposal(object sender, PostCommandRespondedEventArgs e)
		{
			IsInteractable = true;
			// The request is added to SentRequests before Success is read, so it is recorded on
			// both outcomes; a failed response additionally logs a warning.
			MultiplayerContext.SentRequests.AddNewRequest(_friendData.Friend.Id,true);
			if(!e.Response.Success)
			{
				Log.Warning("Send friend request failed");	
			}
			
		}

		public void OnDeleteFriendClicked()
		{
			// Blocks input until OnFriendRemove runs, so a second click cannot queue a duplicate
			// remove command.
			IsInteractable = false;
			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendRemovePostRequest>(new FriendRemoveData()
			{
				FriendId = _friendData.Friend.Id
			},OnFriendRemove);
		}

		public void OnAddFriendClicked()
		{
			IsInteractable = false;
			MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendProposalPostRequest>(new FriendProposalData()
			{
				FriendId = _friendData.Friend.Id
			}, OnFriendProposal);
		}

		public void OnSendMailClicked()
		{
		}
	}
}
