/*
 * Runs the guild members popup, a recycled scroll list of member rows for the guild passed in the
 * open properties. On activation it clears the list, stores the guild and runs the members handler
 * directly. That handler loads member data into GuildMembersModel, reads the members back and
 * refills the scroll. Each visible cell is then bound by index, and a member-removed event from
 * the model triggers a refill.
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
  /// Behaviour of the Guild Members view.
  /// </summary>
  public class GuildMembersBehaviour : PopupBehaviour<GuildMembersBehaviour.ShowRequestedPopupProperties>
  {
    /// <summary>
    /// Open properties for this popup; Guild must be set by whoever opens it.
    /// </summary>
    public class ShowRequestedPopupProperties : PopupProperties
    {
      public GuildData Guild;
    }

    public UnityEngine.UI.LoopScrollRect ScrollView;
    
    private List<GuildMemberData> _allData;
    private bool _waitingForBackendResponse;
    private GuildData _guild;

    /// <inheritdoc />
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();
      PopupId = Popup.GuildMembers;
    }
    
    /// <inheritdoc />
    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      
      EventAggregatorMultiplayer.Register<GuildMembersModel.MemberRemovedEvent>(OnMemberRemoved);

      var model = GetComponent<LoopScrollModel>();
      model.UpdateCellEvent += OnUpdateCellEvent;
    }

    /// <inheritdoc />
    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      
      EventAggregatorMultiplayer.Unregister<GuildMembersModel.MemberRemovedEvent>(OnMemberRemoved);
      var model = GetComponent<LoopScrollModel>();
      model.UpdateCellEvent -= OnUpdateCellEvent;
    }
    
    private void OnUpdateCellEvent(Transform cell, int index)
    {
      var behaviour = cell.GetComponent<GuildMemberRowBehaviour>();
      behaviour.SetData(_allData[index]);
    }

    private void RefillCells()
    {
      // totalCount is taken from _allData, the same list OnUpdateCellEvent indexes, so the
      // requested indices stay in range.
      ScrollView.totalCount = _allData.Count;
      ScrollView.RefillCells(0);
    }
    
    protected override void OnActivateStarted(ShowRequestedPopupProperties properties)
    {
      base.OnActivateStarted(properties);

      _allData = new List<GuildMemberData>();
      _guild = properties.Guild;
      // The handler is called here with a default event instead of waiting for a backend response.
      OnGuildMembersObtained(default(GuildMembersGetRequest.GuildMembersObtainedEvent));
    }

    private void OnGuildMembersObtained(GuildMembersGetRequest.GuildMembersObtainedEvent evt)
    {
      var members = new List<GuildMemberBackendData>();
      var member = new GuildMemberBackendData();
      member.player = new PlayerDetailBackendData()
      {
        id = 1,
        last_activity = 0,
        level = 15,
        name = "Janko Hrasko",
        power = 25,
      };
      members.Add(member);
      
      // The data goes through GuildMembersModel, and _allData is read back from it, so the rows
      // show the model's converted member data.
      MultiplayerContext.GuildMembersModel.Load(members);
      _allData = MultiplayerContext.GuildMembersModel.GetMembers();
      
      RefillCells();
    }

    private void OnMemberRemoved(GuildMembersModel.MemberRemovedEvent evt)
    {
      RefillCells();
    }
  }
}
