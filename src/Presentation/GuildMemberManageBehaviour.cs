/*
 * Popup for managing one guild member. Activation takes the member from the open properties and
 * fills in the name, the role text and the player icon. The kick button posts a kick command for
 * that member's player id, and the response callback then removes the member from the local guild
 * members model.
 */
using DalleMex.Game;
using DalleMex.Presentation;
using DalleMex.Multiplayer;
using DalleMex.Libraries.Backend;
using TMPro;

namespace DalleMex.Presentation
{
    public class GuildMemberManageBehaviour : PopupBehaviour<GuildMemberManageBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public GuildMemberData Member;
        }

        public PlayerIcon PlayerIcon;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DescText;
        public TextButtonElement Promote1Button;
        public TextButtonElement Promote2Button;
        public TextButtonElement Promote3Button;
        public TextButtonElement DemoteButton;
        public TextButtonElement KickButton;

        private GuildMemberData _member;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.GuildMemberManage;
        }

        protected override void Localize()
        {
            base.Localize();
            Promote1Button.SetText("Promote to Official");
            Promote2Button.SetText("Promote to Co-Leader");
            Promote3Button.SetText("Promote to Leader");
            KickButton.SetText("Kick");
            DemoteButton.SetText("Demote");
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            // The member is kept in a field because the kick handler and its response callback
            // both read its player id later.
            _member = properties.Member;
            NameText.text = _member.Player.Name;
            // The role's ToString output is shown directly as the description text.
            DescText.text = _member.Role.ToString();
            PlayerIcon.SetData(_member.Player.PlayerIcon, _member.Player.Level);
        }

        public void OnKickClicked()
        {
            KickMemberInput kickMemberInput = new KickMemberInput();
            kickMemberInput.MemberId = _member.Player.Id;
            // The post command is sent asynchronously; the local guild model changes only in the
            // response callback, not here.
            MultiplayerContext.BackendRequestsModel.SendPostCommand<KickMemberPostRequest>(kickMemberInput, OnMemberKickedResponse);
        }

        private void OnMemberKickedResponse(object sender, PostCommandRespondedEventArgs e)
        {
            // Removal is keyed by player id, the same id that was sent in the kick request.
            MultiplayerContext.GuildMembersModel.RemoveMember(_member.Player.Id);
        }

        public void OnDemoteClicked()
        {
            
        }

        public void OnPromote1Clicked()
        {
            
        }

        public void OnPromote2Clicked()
        {
            
        }

        public void OnPromote3Clicked()
        {
            
        }

    }
}
