/*
 * Hosts the guild headquarters popup and its tabs. At startup it gives every tab, and the My Guild
 * tab by its own call, a reference back to this view. On activation it shows the create tab or the
 * My Guild tab, depending on whether MyGuildModel returns an empty guild. After that,
 * guild-created and guild-left events switch between those two tabs.
 */
using DalleMex.Common;
using DalleMex.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour of the Guild Headquarters view.
  /// </summary>
  public class GuildHeadquartersBehaviour : PopupBehaviour<PopupProperties>
  {
    public HeadquartersTabsBehaviour TabsElement;
    
    private GuildData _guild;
    
    /// <inheritdoc />
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();
      PopupId = Popup.GuildHeadquarters;
      
      foreach (var tab in TabsElement.Tabs)
      {
        // Tabs such as the create tab check this parent's IsInteractable before accepting input.
        tab.SetParent(this);
      }
      
      TabsElement.MyGuildTab.SetParent(this);
    }

    /// <inheritdoc />
    protected override void RegisterEvents()
    {
      base.RegisterEvents();

      EventAggregator.Register<CreateGuildTabBehaviour.GuildCreatedEvent>(OnGuildCreated);
      EventAggregator.Register<MyGuildTabBehaviour.GuildLeavedEvent>(OnGuildLeaved);
    }

    /// <inheritdoc />
    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();

      EventAggregator.Unregister<CreateGuildTabBehaviour.GuildCreatedEvent>(OnGuildCreated);
      EventAggregator.Unregister<MyGuildTabBehaviour.GuildLeavedEvent>(OnGuildLeaved);
    }

    private void OnGuildCreated(CreateGuildTabBehaviour.GuildCreatedEvent evt)
    {
      // Raised by the create tab after it has already updated MyGuildModel locally, so the My
      // Guild tab can show the new guild at once.
      TabsElement.ShowMyGuild(1);
    }

    private void OnGuildLeaved(MyGuildTabBehaviour.GuildLeavedEvent evt)
    {
      TabsElement.ShowCreateGuild(1);
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);

      ShowNoCurrencies();

      TabsElement.OnActivateParent();

      _guild = MultiplayerContext.MyGuildModel.GetMyGuild();
      // An empty guild from the model means the player has no guild yet, so the create form is
      // shown.
      if (_guild.IsEmpty)
      {
        TabsElement.ShowCreateGuild(1);
      }
      else
      {
        TabsElement.ShowMyGuild(1);
      }
    }

    /// <inheritdoc />
    protected override void OnDeactivateStarted()
    {
      // Every tab is hidden before the base deactivation runs.
      foreach (var tab in TabsElement.Tabs)
      {
        tab.Hide();
      }

      base.OnDeactivateStarted();
    }
  }
}
