/*
 * Shows the name, description and level of the player's guild from MyGuildModel and redraws them
 * on every guild change event. Its buttons open the edit, members and applications popups or raise
 * a guild-left event. Each button does nothing while the parent is not interactable.
 */
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Multiplayer;
using TMPro;

namespace DalleMex.Presentation
{
public partial class MyGuildTabBehaviour : HeadquartersTabBehaviour
{
    public TextMeshProUGUI GuildNameText;
    public TextMeshProUGUI GuildDescText;
    public TextMeshProUGUI GuildLevelText;
    
    private GuildData _guild;

    public override void Show()
    {
        base.Show();
        _guild = MultiplayerContext.MyGuildModel.GetMyGuild();
        DrawGuildInfo();
    }

    protected override void RegisterEvents()
    {
        base.RegisterEvents();
        EventAggregator.Register<MyGuildModel.GuildChangedEvent>(OnGuildChanged);
    }

    protected override void UnregisterEvents()
    {
        base.UnregisterEvents();
        EventAggregator.Unregister<MyGuildModel.GuildChangedEvent>(OnGuildChanged);
    }

    /// <summary>
    /// Reads the guild again on every draw, so _guild also stays current for the members popup.
    /// Example: level 3 is shown as 3.lvl.
    /// </summary>
    private void DrawGuildInfo()
    {
        _guild = MultiplayerContext.MyGuildModel.GetMyGuild();
        GuildNameText.text = _guild.Name;
        GuildDescText.text = _guild.Description;
        GuildLevelText.text = _guild.Level + ".lvl";
    }

    private void OnGuildChanged(MyGuildModel.GuildChangedEvent evt)
    {
        DrawGuildInfo();
    }

    public void OnEditClicked()
    {
        if (!_parent.IsInteractable)
        {
            return;
        }

        Context.PopupModel.OpenPopup<PopupProperties>(Popup.GuildEdit);
    }
    
    public void OnMembersClicked()
    {
        if (!_parent.IsInteractable)
        {
            return;
        }
        
        Context.PopupModel.OpenPopup(Popup.GuildMembers, new GuildMembersBehaviour.ShowRequestedPopupProperties()
        {
            Guild = _guild
        });
    }

    public void OnLeaveClicked()
    {
        if (!_parent.IsInteractable)
        {
            return;
        }
        // Only raises the event; what leaving does is left to its listeners.
        EventAggregator.Trigger(typeof(GuildLeavedEvent));
    }
    
    public void OnApplicationsClicked()
    {
        if (!_parent.IsInteractable)
        {
            return;
        }
        Context.PopupModel.OpenPopup<PopupProperties>(Popup.GuildApplications);
    }
}
}
