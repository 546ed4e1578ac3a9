/*
 * Shows one guild invitation as a row in a scroll list. SetData stores the invitation and fills
 * the texts from its guild. Clicking the row opens the guild detail popup for that guild.
 * Rejecting sends a request to the backend and removes the invitation from GuildInvitationsModel
 * only once the response arrives; the list view reacts to that removal.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using DalleMex.Multiplayer;
using TMPro;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for an guild invitation element within a scroll view.
  /// </summary>
  public class GuildInvitationBehaviour : Behaviour
  {
    public struct InvitationClickedEvent : IEvent
    {
      public GuildInvitationData InvitationData;
    }

    /// <summary>
    /// Set by SetData and read by the click handlers, so SetData must run before the row is
    /// clicked.
    /// </summary>
    private GuildInvitationData _data;
    
    public TextMeshProUGUI GuildNameText;
    public TextMeshProUGUI GuildMembersValueText;
    public TextMeshProUGUI GuildLevelValueText;
    public TextMeshProUGUI GuildDescriptionText;

    public TextMeshProUGUI GuildMembersText;
    public TextMeshProUGUI GuildLevelText;

    /// <inheritdoc />
    protected override void Localize()
    {
      base.Localize();

      GuildMembersText.text = "Members";
      GuildLevelText.text = "Guild Level";
    }
    
    public void SetData(GuildInvitationData data)
    {
      _data = data;
      
      GuildNameText.text = _data.Guild.Name;
      GuildMembersValueText.text = _data.Guild.MembersCount.ToString();
      GuildLevelValueText.text = _data.Guild.Level.ToString();
      GuildDescriptionText.text = _data.Guild.Description;
    }

    public void OnInviteClicked()
    {
      // Passes only the guild, not the invitation, to the detail popup.
      Context.PopupModel.OpenPopup(Popup.GuildDetail,
        new GuildDetailBehaviour.OpenProperties()
        {
          Guild = _data.Guild
        }
      );
    }

    public void OnRejectClicked()
    {
      // The request is keyed by the guild id, and the row is not removed here but in the response
      // handler.
      MultiplayerContext.BackendRequestsModel.SendPostCommand<RejectInvitationPostRequest>(new RejectInvitationInput()
      {
        GuildId = _data.Guild.Id
      }, OnRejectInvitationResponse);
    }
    
    private void OnRejectInvitationResponse(object sender, PostCommandRespondedEventArgs e)
    {
      // Removes the invitation by the same guild id, which leads GuildInvitationsModel to raise
      // the event the list view uses to refill.
      MultiplayerContext.GuildInvitationsModel.RemoveInvitation(_data.Guild.Id);
    }
    
    private void OnAcceptInvitationResponse(object sender, PostCommandRespondedEventArgs e)
    {
      MultiplayerContext.GuildInvitationsModel.RemoveInvitation(_data.Guild.Id);
    }
  }
}
