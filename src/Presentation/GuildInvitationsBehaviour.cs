/*
 * Drives the guild invitations subview, a recycled scroll list of invitation rows. Show activates
 * the view and asks the backend for the invitations. The one-time response handler loads them into
 * GuildInvitationsModel, keeps the model's list and refills the scroll. The scroll then asks
 * OnUpdateCellEvent to bind each visible cell to the entry at its index. A removal event from the
 * model triggers another refill.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
  /// <summary>
  /// Behaviour that is responsible for the Guild invitations subview.
  /// </summary>
  public class GuildInvitationsBehaviour : Behaviour
  {
    public UnityEngine.UI.LoopScrollRect LoopScroll;

    private List<GuildInvitationData> _allData;
    private GuildInvitationData _selectedItemData;
    
    /// <inheritdoc />
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();
      
      // Starts empty, so a refill before any response shows zero cells, not a null error.
      _allData = new List<GuildInvitationData>();
    }

    public void Show()
    {
      gameObject.SetActive(true);

      // RegisterOnce means each Show handles a single response; it is registered before sending,
      // so a fast reply is not missed.
      EventAggregatorMultiplayer.RegisterOnce<GuildInvitationsGetRequest.GuildInvitationsObtainedEvent>(OnGuildInvitationsObtained);
      MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildInvitationsGetRequest>();
    }

    private void OnGuildInvitationsObtained(GuildInvitationsGetRequest.GuildInvitationsObtainedEvent evt)
    {
      MultiplayerContext.GuildInvitationsModel.Load(evt.Invitations);
      _allData = MultiplayerContext.GuildInvitationsModel.GetInvitations();

      RefillCells();
    }
    
    /// <inheritdoc />
    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      
      EventAggregator.Register<GuildInvitationBehaviour.InvitationClickedEvent>(OnInvitationClicked);
      EventAggregatorMultiplayer.Register<GuildInvitationsModel.InvitationRemovedEvent>(OnInvitationRemoved);

      var model = GetComponent<LoopScrollModel>();
      model.UpdateCellEvent += OnUpdateCellEvent;
    }
    
    /// <inheritdoc />
    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      
      EventAggregator.Unregister<GuildInvitationBehaviour.InvitationClickedEvent>(OnInvitationClicked);
      // This also clears a pending one-time handler if the view unregisters before the response
      // arrives.
      EventAggregatorMultiplayer.Unregister<GuildInvitationsGetRequest.GuildInvitationsObtainedEvent>(OnGuildInvitationsObtained);
      EventAggregatorMultiplayer.Unregister<GuildInvitationsModel.InvitationRemovedEvent>(OnInvitationRemoved);

      var model = GetComponent<LoopScrollModel>();
      model.UpdateCellEvent -= OnUpdateCellEvent;
    }

    private void OnInvitationRemoved(GuildInvitationsModel.InvitationRemovedEvent evt)
    {
      RefillCells();
    }
    
    private void OnInvitationClicked(GuildInvitationBehaviour.InvitationClickedEvent evt)
    {
    }

    private void RefillCells()
    {
      // totalCount comes from the same list that OnUpdateCellEvent indexes, so every index the
      // scroll requests is in range. RefillCells(0) restarts the scroll at the first item.
      LoopScroll.totalCount = _allData.Count;
      LoopScroll.RefillCells(0);
    }
    
    private void OnUpdateCellEvent(Transform cell, int index)
    {
      var behaviour = cell.GetComponent<GuildInvitationBehaviour>();
      // Cells are recycled, so SetData must overwrite everything a row shows from the entry at
      // this index.
      behaviour.SetData(_allData[index]);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }
  }
}
