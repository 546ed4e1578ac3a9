/*
 * Popup for editing the player's own guild. On opening it hands the current guild to the embedded
 * CreateGuildTabBehaviour to fill its form. The name and description input fields copy their text
 * into private fields when editing ends, and saving closes the popup.
 */
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class GuildEditBehaviour : PopupBehaviour<PopupProperties>
	{
		private string _guildName;
		private string _guildDesc;

		public UnityEngine.UI.Image EmblemImage;

		public TextMeshProUGUI EmblemText;

		public TextMeshProUGUI GuildNameText;
		public TextMeshProUGUI EditGuildNameText;
		public TMP_InputField GuildNameInputField;

		public TextMeshProUGUI GuildDescText;
		public TextMeshProUGUI EditGuildDescText;
		public TMP_InputField GuildDescInputField;

		public CreateGuildTabBehaviour CreateGuildTabBehaviour;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			PopupId = Popup.GuildEdit;
		}

		protected override void Localize()
		{
			base.Localize();
		}

		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);

			GuildData guild = MultiplayerContext.MyGuildModel.GetMyGuild();

			// The form is filled from the guild returned by MyGuildModel on each opening.
			this.CreateGuildTabBehaviour.ShowWithData(guild);
		}

		public void OnEndEditGuildName()
		{
			_guildName = GuildNameInputField.text;
		}

		public void OnEndEditGuildDesc()
		{
			_guildDesc = GuildDescInputField.text;
		}

		public void OnEmblemClicked()
		{
		}

		public void	OnSaveClicked()
		{
			GuildData guild = MultiplayerContext.MyGuildModel.GetMyGuild();

			DeactivateView(true);
		}
	}
}
