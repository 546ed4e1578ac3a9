/*
 * Popup showing another player's profile, with actions for guild management, friend requests and
 * mail. Activation fills in the name, guild name, formatted power and icon, shows Manage only for
 * guild members and shows Add only for non-friends. Add locks the popup and the button while the
 * friend proposal is posted; the response unlocks the popup, records the sent request and handles
 * failures. Manage and Mail open their own popups with the shown player's data.
 */
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.Libraries.Backend;
using TMPro;
using Utils;

namespace DalleMex.Presentation
{
    public class PlayerDetailBehaviour : PopupBehaviour<PlayerDetailBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public PlayerDetailData Player;
            public bool IsFriend;
            public bool IsGuildMember;
        }

        public PlayerIcon PlayerIcon;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DescText;
        public TextMeshProUGUI PowerText;
        public TextButtonElement ManageButton;
        public TextButtonElement AddButton;
        public TextButtonElement MailButton;
        private PlayerDetailData _playerDetail;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.PlayerDetail;
        }

        protected override void Localize()
        {
            base.Localize();
            ManageButton.SetText("Manage");
            MailButton.SetText("Mail");
            AddButton.SetText("Add");
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            _playerDetail = properties.Player;
            NameText.text = _playerDetail.Name;
            DescText.text = _playerDetail.GuildName;
            PowerText.text = NumberFormatter.ToFormattedString(_playerDetail.Power);

            ManageButton.gameObject.SetActive(properties.IsGuildMember);
            AddButton.gameObject.SetActive(!properties.IsFriend);
            // Re-enabled on every opening because a previous Add click leaves it non-interactable,
            // and the response never turns it back on.
            AddButton.interactable = true;
            PlayerIcon.SetData(_playerDetail.PlayerIcon, _playerDetail.Level);
        }

        private void OnFriendProposal(object sender, PostCommandRespondedEventArgs e)
        {
            // Only the popup is unlocked here; the Add button stays disabled for the rest of this
            // opening.
            IsInteractable = true;
            // The request is recorded before the success check, so it is stored for failed
            // responses too.
            MultiplayerContext.SentRequests.AddNewRequest(_playerDetail.Id, true);

            if (!e.Response.Success)
            {
                // Error code 20000 triggers a refresh of the friends model before the warning is
                // logged.
                if (e.Response.Error.Code == 20000)
                {
                    MultiplayerContext.Friends.OnNewFriends();
                }
                Log.Warning("Send friend request failed");

            }
        }

        public void OnAddClicked()
        {
            IsInteractable = false;
            AddButton.interactable = false;
            MultiplayerContext.BackendRequestsModel.SendPostCommand<FriendProposalPostRequest>(new FriendProposalData() { FriendId = _playerDetail.Id }, OnFriendProposal);
        }

        public void OnManageClicked()
        {
            // The guild member is looked up by the shown player's id and passed to the manage
            // popup.
            var guildMemberData = MultiplayerContext.GuildMembersModel.GetMember(_playerDetail.Id);
            PopupModel.OpenPopup(Popup.GuildMemberManage, new GuildMemberManageBehaviour.OpenProperties()
            {
                Member = guildMemberData
            });
        }

        public void OnMailClicked()
        {
            Context.PopupModel.OpenPopup(Popup.WriteMail, new WriteMailBehaviour.OpenProperties
            {
                RecipientData = _playerDetail
            });
        }
    }
}
