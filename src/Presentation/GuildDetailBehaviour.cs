/*
 * Popup showing another guild's name and description, passed in through OpenProperties.Guild, with
 * a join button that sends an application to that guild. When the backend responds, any invitation
 * from that guild is removed from GuildInvitationsModel and the popup closes.
 */
using DalleMex.CatsApplication;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class GuildDetailBehaviour : PopupBehaviour<GuildDetailBehaviour.OpenProperties>
	{
		private GuildData _guild;

		public Image EmblemImage;

		public TextMeshProUGUI EmblemText;

		public TextMeshProUGUI GuildNameText;
		public TextMeshProUGUI NameText;

		public TextMeshProUGUI GuildDescText;
		public TextMeshProUGUI DescText;

		public class OpenProperties : PopupProperties
		{
			public GuildData Guild;
		}

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			PopupId = Popup.GuildDetail;
		}

		protected override void Localize()
		{
			base.Localize();

			EmblemText.text		= "Emblem";
			GuildNameText.text	= "Guild Name";
			GuildDescText.text	= "Guild Description";
		}

		protected override void OnActivateStarted(OpenProperties properties)
		{
			base.OnActivateStarted(properties);

			// Kept for the join handler, which needs the guild's Id both for the request and for
			// removing the invitation.
			_guild = properties.Guild;

			NameText.text = _guild.Name;
			DescText.text = _guild.Description;
		}

		public void	OnJoinClicked()
		{
			MultiplayerContext.BackendRequestsModel.SendPostCommand<SendApplicationPostRequest>(new SendApplicationInput() {GuildId = _guild.Id}, OnApplicationSentResponse);	
		}

		private void OnApplicationSentResponse(object sender, PostCommandRespondedEventArgs e)
		{
			MultiplayerContext.GuildInvitationsModel.RemoveInvitation(_guild.Id);
			DeactivateView(true);
		}
	}
}
