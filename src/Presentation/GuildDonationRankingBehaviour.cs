/*
 * Popup that lists the guild's donors in a recycling loop scroll. On activation it requests the
 * current guild's donations, loads them into GuildDonationModel and takes the model's list. The
 * scroll's UpdateCellEvent then binds a GuilDonationRowBehaviour to the entry at each visible
 * index.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class GuildDonationRankingBehaviour : PopupBehaviour<PopupProperties>
	{
		public UnityEngine.UI.LoopScrollRect LoopScroll;
		private List<GuildDonationData> _allData;
		private GuildDonationData _selectedItemData;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			PopupId = Popup.GuildDonationRanking;

			_allData = new List<GuildDonationData>();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
 
			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent += OnUpdateCellEvent;
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();

			LoopScrollModel loopView = GetComponent<LoopScrollModel>();
			loopView.UpdateCellEvent -= OnUpdateCellEvent;
		}
		
		protected override void OnActivateStarted(PopupProperties properties)
		{
			base.OnActivateStarted(properties);
			
			GuildData guildData = MultiplayerContext.MyGuildModel.GetMyGuild();
			
			// Registered before the request so the handler is in place when the response event is
			// raised.
			EventAggregatorMultiplayer.RegisterOnce<GuildDonationsGetRequest.GuildDonationsObtainedEvent>(OnGuildDonationsObtained);
			MultiplayerContext.BackendRequestsModel.SendGetRequest<GuildDonationsGetRequest>(guildData.Id);
		}
		
		private void OnGuildDonationsObtained(GuildDonationsGetRequest.GuildDonationsObtainedEvent evt)
		{
			MultiplayerContext.GuildDonationModel.LoadDonations(evt.Donations);
			_allData = MultiplayerContext.GuildDonationModel.GetDonations();

			RefillCells();
		}
		
		private void RefillCells()
		{
			// totalCount must be set before RefillCells so the scroll creates one cell per entry,
			// and the indices passed to OnUpdateCellEvent stay below _allData.Count.
			LoopScroll.totalCount = _allData.Count;
			LoopScroll.RefillCells();
		}
		
		private void OnUpdateCellEvent(Transform cell, int index)
		{
			var behaviour = cell.GetComponent<GuilDonationRowBehaviour>();
			behaviour.SetData(_allData[index]);
		}
	}
}
