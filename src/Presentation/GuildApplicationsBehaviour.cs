/*
 * Popup that lists the current guild's pending applications in a recycling loop scroll. On
 * activation it asks the backend for the guild's applications, loads the reply into
 * GuildApplicationsModel and sizes the scroll to the returned list. The scroll then requests each
 * visible cell through UpdateCellEvent, which binds a GuildApplicationBehaviour to the entry at
 * that index. When the model raises ApplicationRemovedEvent after a row is accepted or rejected,
 * the cells are refilled.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class GuildApplicationsBehaviour : PopupBehaviour<PopupProperties>
	{
		public UnityEngine.UI.LoopScrollRect LoopScroll;
		private List<GuildApplicationData> _allData;
		private GuildApplicationData _selectedItemData;
		
		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			PopupId = Popup.GuildApplications;

			// Starts empty so RefillCells and cell binding have a valid list before the first
			// response arrives.
			_allData = new List<GuildApplicationData>();
		}
		
		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);
			
			GuildData guildData = MultiplayerContext.MyGuildModel.GetMyGuild();
			
			// The one-shot handler is registered before the request is sent, so it is already in
			// place when the obtained event is raised.
			EventAggregatorMultiplayer.RegisterOnce<GuildApplicationsGetRequest.GuildApplicationsObtainedEvent>(OnGuildApplicationsObtained);
			MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildApplicationsGetRequest>(guildData.Id);
		}
		
		private void OnGuildApplicationsObtained(GuildApplicationsGetRequest.GuildApplicationsObtainedEvent evt)
		{
			MultiplayerContext.GuildApplicationsModel.Load(evt.Applications);
			_allData = MultiplayerContext.GuildApplicationsModel.GetApplications();

			RefillCells();
		}
		
		protected override void RegisterEvents()
		{
			base.RegisterEvents();

			EventAggregator.Register<GuildApplicationBehaviour.ApplicationClickedEvent>(OnApplicationClicked);
			EventAggregatorMultiplayer.Register<GuildApplicationsModel.ApplicationRemovedEvent>(OnApplicationRemoved);
			
			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent += OnUpdateCellEvent;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();

			EventAggregator.Unregister<GuildApplicationBehaviour.ApplicationClickedEvent>(OnApplicationClicked);
			EventAggregatorMultiplayer.Unregister<GuildApplicationsModel.ApplicationRemovedEvent>(OnApplicationRemoved);
			// Also removed here in case the popup closes before the response arrives, so a late
			// reply no longer loads data or refills cells.
			EventAggregatorMultiplayer.Unregister<GuildApplicationsGetRequest.GuildApplicationsObtainedEvent>(OnGuildApplicationsObtained);

			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent -= OnUpdateCellEvent;
		}
		
		private void OnApplicationRemoved(GuildApplicationsModel.ApplicationRemovedEvent evt)
		{
			RefillCells(); //redraw
		}

		private void OnApplicationClicked(GuildApplicationBehaviour.ApplicationClickedEvent evt)
		{
		}
		
		private void RefillCells()
		{
			LoopScroll.totalCount = _allData.Count;
			LoopScroll.RefillCells();
		}
		
		private void OnUpdateCellEvent(Transform cell, int index)
		{
			var behaviour = cell.GetComponent<GuildApplicationBehaviour>();
			behaviour.SetData(_allData[index]);
		}
	}
}
