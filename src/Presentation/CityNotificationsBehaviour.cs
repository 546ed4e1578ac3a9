/*
 * Keeps notification badges and new-icons on city locations in step with game state.
 * OnGameContextReady seeds every location from the notification, gacha and campaign models. Event
 * handlers then update single locations as notifications come and go, free gachas become ready or
 * are used, loot and squad change, and market refreshes happen. The campaign and summon badges are
 * rebuilt from cached flags by RefreshCampaignNotification and RefreshSummonNotification, so their
 * handlers only change a flag and call the refresh. Game-model events arrive on
 * EventAggregatorGame and presentation events on EventAggregator.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine.Scripting;

namespace DalleMex.Presentation
{
	public partial class CityNotificationsBehaviour : Behaviour
	{
		/// <summary>
		/// GetLocation searches this list by DefId. Most callers use the result without a null
		/// check, so Heroes, Storage, Summon, Campaign, ResetCampaign and Market must be present,
		/// or a NullReferenceException is thrown.
		/// </summary>
		public List<CityLocation> Locations;

		private bool _isLootReady;
		private bool _isLootFull;
		private bool _isSquadFull;
		private bool _isResetReady;
		private bool _ignoreLootNotification;

		/// <summary>
		/// Whether each free gacha pull is available; RefreshSummonNotification combines these with
		/// the GachaDisabler state.
		/// </summary>
		private bool _isBasicSummonReady;
		private bool _isGoldenSummonReady;
		private bool _isFriendSummonReady;
		private bool _isRefreshMarketReady;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();

			foreach(var cityLocation in Locations)
			{
				// Loop notifications are keyed by the location's DefId cast to int, the same key
				// the add and remove handlers cast back to Loop.
				var hasNotif = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.Loop, (int)cityLocation.DefId) != null;
				if(hasNotif)
					UnityEngine.Debug.Log("break");
				cityLocation.SetNewIcon(hasNotif);
				// Every badge is cleared first. Only heroes, storage, summon and reset are
				// switched back on below, so the campaign and market badges stay off until their
				// events arrive.
				cityLocation.SetNotification(false);
			}

			var heroes = GetLocation(Loop.Heroes);
			// The badge is on when either heroes or hero-shard notifications exist; it is only
			// ever turned on here because the loop above already cleared it.
			if(GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Heroes).Count > 0 ||
				GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.HeroesShards).Count > 0)
			{
				heroes.SetNotification(true);
			}

			var storage = GetLocation(Loop.Storage);
			if(GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Weapons).Count > 0 ||
					  GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.WeaponsShards).Count > 0 ||
					  GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Items).Count > 0)
			{
				storage.SetNotification(true);
			}

			var summon = GetLocation(Loop.Summon);
			summon.SetNotification(false);

			// A free gacha counts as ready only when its remaining time is exactly zero.
			_isBasicSummonReady = GameContext.GachasModelReadOnly.SecondsToFreeGacha(Gacha.BasicSummon) == 0d;
			_isGoldenSummonReady = GameContext.GachasModelReadOnly.SecondsToFreeGacha(Gacha.GoldenSummon) == 0d;
			RefreshSummonNotification();

			SetCanResetCamapaign(GameContext.CampaignModelReadOnly.CanReset());
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			// UnregisterEvents must remove the same handlers from the same aggregators, or they
			// stay attached.
			EventAggregatorGame.Register<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Register<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregatorGame.Register<GachasModel.OnFreeGachaUsedEvent>(OnFreeGachaUsed);
			EventAggregatorGame.Register<GachasModel.OnFreeGachaReadyEvent>(OnFreeGachaReady);
			EventAggregatorGame.Register<MarketsModel.OnFreeRefreshReadyEvent>(OnFreeMarketRefreshReady);
			EventAggregatorGame.Register<MarketsModel.OnRestartRefreshMarketEvent>(OnRestartRefreshMarket);

			EventAggregator.Register<OnLootChangedEvent>(OnLootChanged);
			EventAggregator.Register<IgnoreLootNotificationsEvent>(OnIgnoreLootNotifications);
			EventAggregator.Register<SquadChangedEvent>(OnCampaignSquadChanged);
			EventAggregator.Register<HideCampaignSquadNotificationEvent>(OnHideCampaignSquadNotifications);
			EventAggregator.Register<OnRefreshResetEvent>(OnRefreshReset);
			EventAggregator.Register<HideResetNotificationEvent>(OnHideResetNotification);
			EventAggregator.Register<HideRefreshMarketNotificationEvent>(
				HideRefreshMarketNotification);
			EventAggregator.Register<GachaDisabler.FreeGachaLockChangedEvent>(OnFreeGachaLockChangedHandler);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();

			EventAggregatorGame.Unregister<NotificationModel.OnNotificationAddedEvent>(OnNotificationAdded);
			EventAggregatorGame.Unregister<NotificationModel.OnNotificationsRemovedEvent>(OnNotificationsRemoved);
			EventAggregatorGame.Unregister<GachasModel.OnFreeGachaUsedEvent>(OnFreeGachaUsed);
			EventAggregatorGame.Unregister<GachasModel.OnFreeGachaReadyEvent>(OnFreeGachaReady);
			EventAggregatorGame.Unregister<MarketsModel.OnFreeRefreshReadyEvent>(OnFreeMarketRefreshReady);
			EventAggregatorGame.Unregister<MarketsModel.OnRestartRefreshMarketEvent>(OnRestartRefreshMarket);

			EventAggregator.Unregister<OnLootChangedEvent>(OnLootChanged);
			EventAggregator.Unregister<IgnoreLootNotificationsEvent>(OnIgnoreLootNotifications);
			EventAggregator.Unregister<SquadChangedEvent>(OnCampaignSquadChanged);
			EventAggregator.Unregister<HideCampaignSquadNotificationEvent>(OnHideCampaignSquadNotifications);
			EventAggregator.Unregister<OnRefreshResetEvent>(OnRefreshReset);
			EventAggregator.Unregister<HideResetNotificationEvent>(OnHideResetNotification);
			EventAggregator.Unregister<HideRefreshMarketNotificationEvent>(
				HideRefreshMarketNotification);
			EventAggregator.Unregister<GachaDisabler.FreeGachaLockChangedEvent>(OnFreeGachaLockChangedHandler);
		}

		private void OnNotificationAdded(NotificationModel.OnNotificationAddedEvent evt)
		{
			// Adding notifications only ever turns badges on. Each notification type falls into at
			// most one of these branches.
			if(evt.NotificationData.NotificationType == NotificationType.Heroes ||
			   evt.NotificationData.NotificationType == NotificationType.HeroesShards)
			{
				var heroes = GetLocation(Loop.Heroes);
				heroes.SetNotification(true);
			}

			if(evt.NotificationData.NotificationType == NotificationType.Weapons ||
			   evt.NotificationData.NotificationType == NotificationType.WeaponsShards ||
			   evt.NotificationData.NotificationType == NotificationType.Items)
			{
				var storage = GetLocation(Loop.Storage);
				storage.SetNotification(true);
			}

			if(evt.NotificationData.NotificationType == NotificationType.Loop)
			{
				// ObjectId is cast to Loop; an id with no matching location gives null, and the
				// null-conditional call skips it.
				var location = GetLocation((Loop)evt.NotificationData.ObjectId);
				location?.SetNewIcon(true);
			}
		}

		private void OnNotificationsRemoved(NotificationModel.OnNotificationsRemovedEvent evt)
		{
			// On removal the remaining notifications of both kinds are recounted. Removing one
			// kind must not clear the badge while the other remains: removing Heroes with 2
			// HeroesShards left keeps the badge on.
			if(evt.NotificationType == NotificationType.Heroes ||
			   evt.NotificationType == NotificationType.HeroesShards)
			{
				var heroes = GetLocation(Loop.Heroes);
				if(GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.HeroesShards).Count > 0 ||
					GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Heroes).Count > 0)
				{
					heroes.SetNotification(true);
				}
				else
				{
					heroes.SetNotification(false);
				}
			}

			if(evt.NotificationType == NotificationType.Weapons ||
			   evt.NotificationType == NotificationType.WeaponsShards ||
			   evt.NotificationType == NotificationType.Items)
			{
				var storage = GetLocation(Loop.Storage);
				if(GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Weapons).Count > 0 ||
					   GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.WeaponsShards).Count > 0 ||
					   GameContext.NotificationModelReadOnly.GetNotifications(NotificationType.Items).Count > 0)
				{
					storage.SetNotification(true);
				}
				else
				{
					storage.SetNotification(false);
				}
			}

			if(evt.NotificationType == NotificationType.Loop)
			{
				// One removal event can carry several loop notifications, and each matching
				// location loses its new icon.
				foreach(var notif in evt.Notifications)
				{
					var location = GetLocation((Loop)notif.ObjectId);
					location?.SetNewIcon(false);
				}
			}
		}

		private void OnLootChanged(OnLootChangedEvent evt)
		{
			// The ignore flag swallows exactly one report. If it is set, the next report, ready or
			// not, lands in the else branch, which keeps loot not ready and clears the flag, so
			// the report after that is honoured.
			if(evt.IsLootReady && !_ignoreLootNotification)
				_isLootReady = true;
			else
			{
				_isLootReady = false;
				_ignoreLootNotification = false;
			}

			// The loot-full flag is taken as reported, whatever the ignore flag says.
			_isLootFull = evt.IsLootFull;
			RefreshCampaignNotification();
		}

		private void RefreshCampaignNotification()
		{
			var location = GetLocation(Loop.Campaign);
			// The badge shows when loot is full, loot is ready or the squad is not full. With no
			// loot but an open squad slot, it still shows.
			location.SetNotification(_isLootFull || _isLootReady || !_isSquadFull);
		}

		private void OnIgnoreLootNotifications(IgnoreLootNotificationsEvent evt)
		{
			_ignoreLootNotification = true;
			_isLootReady = false;
			RefreshCampaignNotification();
		}

		private void OnHideCampaignSquadNotifications(HideCampaignSquadNotificationEvent evt)
		{
			// The squad badge is hidden by marking the squad as full; the next SquadChangedEvent
			// overwrites that.
			_isSquadFull = true;
			RefreshCampaignNotification();
		}

		private void OnCampaignSquadChanged(SquadChangedEvent evt)
		{
			_isSquadFull = evt.IsSquadFull;
			RefreshCampaignNotification();
		}

		private void OnRefreshReset(OnRefreshResetEvent evt)
		{
			SetCanResetCamapaign(evt.ResetIsReady);
		}

		private void OnHideResetNotification(HideResetNotificationEvent evt)
		{
			SetCanResetCamapaign(false);
		}

		/// <summary>
		/// Stores the flag and pushes it straight to the ResetCampaign location's badge.
		/// </summary>
		private void SetCanResetCamapaign(bool value)
		{
			_isResetReady = value;
			var resetLocation = GetLocation(Loop.ResetCampaign);
			resetLocation.SetNotification(_isResetReady);
		}

		private void OnFreeGachaLockChangedHandler(GachaDisabler.FreeGachaLockChangedEvent evt)
		{
			// The ready flags are left alone; the badge is rebuilt so it reflects the
			// GachaDisabler state read in RefreshSummonNotification.
			RefreshSummonNotification();
		}

		private void OnFreeGachaReady(GachasModel.OnFreeGachaReadyEvent evt)
		{
			// Any other gacha id leaves both flags unchanged but still refreshes the badge.
			if(evt.GachaId == Gacha.BasicSummon)
				_isBasicSummonReady = true;

			if(evt.GachaId == Gacha.GoldenSummon)
				_isGoldenSummonReady = true;
			RefreshSummonNotification();
		}

		private void OnFreeGachaUsed(GachasModel.OnFreeGachaUsedEvent evt)
		{
			if(evt.GachaId == Gacha.BasicSummon)
				_isBasicSummonReady = false;

			if(evt.GachaId == Gacha.GoldenSummon)
				_isGoldenSummonReady = false;
			RefreshSummonNotification();
		}

		private void RefreshSummonNotification()
		{
			var location = GetLocation(Loop.Summon);

			// && binds tighter than ||, so a free gacha counts only if it is both ready and
			// enabled in GachaEnabled, indexed by its int value. If basic is ready but disabled
			// and golden is not ready, no badge shows unless the friend flag is set.
			location.SetNotification(_isBasicSummonReady && Context.GachaDisabler.GachaEnabled[(int)Gacha.BasicSummon] ||
				_isGoldenSummonReady && Context.GachaDisabler.GachaEnabled[(int)Gacha.GoldenSummon]  ||
				_isFriendSummonReady);
		}

		private void OnFreeMarketRefreshReady(MarketsModel.OnFreeRefreshReadyEvent evt)
		{
			// The market badge follows one flag: this event turns it on, and both hiding and a
			// restarted refresh turn it off.
			_isRefreshMarketReady = true;
			var marketLocation = GetLocation(Loop.Market);
			marketLocation.SetNotification(_isRefreshMarketReady);
		}

		private void HideRefreshMarketNotification(HideRefreshMarketNotificationEvent evt)
		{
			_isRefreshMarketReady = false;
			var marketLocation = GetLocation(Loop.Market);
			marketLocation.SetNotification(_isRefreshMarketReady);
		}

		private void OnRestartRefreshMarket(MarketsModel.OnRestartRefreshMarketEvent evt)
		{
			_isRefreshMarketReady = false;
			var marketLocation = GetLocation(Loop.Market);
			marketLocation.SetNotification(_isRefreshMarketReady);
		}

		private CityLocation GetLocation(Loop coreLoop)
		{
			// Returns the first location whose DefId matches, or null if none does.
			foreach(var location in Locations)
			{
				if(location.DefId == coreLoop)
					return location;
			}
			return null;
		}
	}
}
