/*
 * Fills one row of the donation ranking list from a GuildDonationData entry and opens that
 * player's detail popup when the row is clicked.
 */
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class GuilDonationRowBehaviour : Behaviour
	{
		public TextMeshProUGUI PowerText;
		public TextMeshProUGUI PlayerNameText;
		public TextMeshProUGUI OrderText;
		public TextMeshProUGUI RoleText;
		public TextMeshProUGUI AmountText;
		public PlayerIcon PlayerIcon;

		private GuildDonationData _data;
		
		public void SetData(GuildDonationData data)
		{
			_data = data;
			
			PlayerNameText.text	= _data.Player.Name;
			// PowerText shows the player's level, formatted the same way as the donation amount.
			PowerText.text		= Utils.NumberFormatter.ToFormattedString(_data.Player.Level);
			OrderText.text		= _data.Order + ".";
			AmountText.text		= Utils.NumberFormatter.ToFormattedString(_data.DonationAmount);
			
			PlayerIcon.SetData(_data.Player.PlayerIcon, _data.Player.Level);
		}
		
		public void OnClicked()
		{
			// A lookup in the friend list tells the detail popup whether this player is already a
			// friend; IsGuildMember is always passed as false from this row.
			var IsFriend = MultiplayerContext.Friends.GetFriendById(_data.Player.Id) != null;
			
			Context.PopupModel.OpenPopup(Popup.PlayerDetail, new PlayerDetailBehaviour.OpenProperties() { IsFriend = IsFriend, IsGuildMember = false, Player = _data.Player});
		}
	}
}
