/*
 * Guild browsing tab that switches between recommended guilds, search results and invitations.
 * Showing it requests recommended guilds and hides the search view. Find opens the search results
 * and requests a search, and Cancel hides them again. Replies arrive as events through one-shot
 * handlers registered before each request is sent. A flag allows only one search at a time and
 * drops a reply that arrives after a cancel.
 */
using UnityEngine.UI;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Multiplayer;
using DalleMex.Common;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
public class GuildsTabBehaviour : HeadquartersTabBehaviour
{
    public GuildInvitationsBehaviour GuildInvitationsBehaviour;
    public RecommendedGuildsBehaviour RecommendedGuildsBehaviour;
    public RecommendedGuildsBehaviour SearchResults;
    public TMP_InputField SearchInputField;
    public Button CancelSearchButton;


    public override void Show()
    {
        base.Show();
        OnShowRecommendedClicked();
        SearchResults.Hide();
        CancelSearchButton.gameObject.SetActive(false);
    }

    public void OnShowRecommendedClicked()
    {
        // Registering before sending means the handler is already in place when the reply event is
        // raised.
        EventAggregatorMultiplayer.RegisterOnce<GuildsGetRequest.GuildsObtainedEvent>(OnGuildsObtained);
        MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildsGetRequest>();
        RecommendedGuildsBehaviour.Show();
        GuildInvitationsBehaviour.Hide();
    }

    private void OnGuildsObtained(GuildsGetRequest.GuildsObtainedEvent evt)
    {
        RecommendedGuildsBehaviour.OnGuildsObtained(evt.Guilds);
    }

    protected override void RegisterEvents()
    {
        base.RegisterEvents();
        EventAggregator.Register<RecommendedGuildBehaviour.GuildClickedEvent>(OnRecommendedGuildClicked);
    }

    protected override void UnregisterEvents()
    {
        base.UnregisterEvents();
        EventAggregatorGame.Unregister<GuildsGetRequest.GuildsObtainedEvent>(OnGuildsObtained);
        EventAggregator.Unregister<RecommendedGuildBehaviour.GuildClickedEvent>(OnRecommendedGuildClicked);
    }

    private void OnRecommendedGuildClicked(RecommendedGuildBehaviour.GuildClickedEvent evt)
    {
         Context.PopupModel.OpenPopup(Popup.GuildDetail, new GuildDetailBehaviour.OpenProperties()
        {
            Guild = evt.GuildData
        });
    }

    public void OnShowInvitationsClicked()
    {
        RecommendedGuildsBehaviour.Hide();
        GuildInvitationsBehaviour.Show();
    }

    /// <summary>
    /// Set from Find until the search reply arrives or Cancel is pressed; while it is set, further
    /// Find clicks do nothing.
    /// </summary>
    private bool _waitingForBackendResponse = false;
    public void OnFindClicked()
    {
        if (_waitingForBackendResponse)
        {
            return;
        }
        _waitingForBackendResponse = true;
        
        SearchResults.Show();

        EventAggregatorMultiplayer.RegisterOnce<GuildsSearchGetRequest.GuildSearchObtainedEvent>(
            OnGuildSearchObtained);
        MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildsSearchGetRequest>();
        CancelSearchButton.gameObject.SetActive(true);
    }

    private void OnGuildSearchObtained(GuildsSearchGetRequest.GuildSearchObtainedEvent evt)
    {
        // A reply arriving after Cancel finds the flag cleared and is dropped, so the hidden
        // results are not refilled.
        if (_waitingForBackendResponse)
        {
            _waitingForBackendResponse = false;
            SearchResults.OnGuildsObtained(evt.Guilds);
        }
    }

    public void OnCancelSearchClicked()
    {
        // Removes the one-shot handler so the reply to the cancelled search is not delivered.
        EventAggregatorMultiplayer.Unregister<GuildsSearchGetRequest.GuildSearchObtainedEvent>(
            OnGuildSearchObtained);
        _waitingForBackendResponse = false;
        SearchResults.Hide();
        CancelSearchButton.gameObject.SetActive(false);
    }
}
}
