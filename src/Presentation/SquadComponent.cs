/*
 * Opens the campaign squad selection popup and keeps a notification icon that flags when the squad
 * has room for another hero. One properties object, built when the game context is ready, is
 * reused for every opening. Its two signals are cleared and rewired on each click and cleared
 * again by whichever callback fires, and a chosen squad is sent to the model as
 * SetCampaignSquadInput. Squad changes and hero additions or removals recompute the icon and
 * broadcast a SquadChangedEvent, skipping slot ids locked through the squad selection lock events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.Common;
using System.Collections.Generic;

namespace DalleMex.Presentation
{
	public class SquadComponent : FightComponentBehaviour
	{
		public Image SquadNotificationIcon;

		/// <summary>
		/// Reused across openings; AvailableHeroes is set only here, while Squad is refreshed on
		/// each click.
		/// </summary>
		private SquadSelectionBehaviour.ShowSquadSelectionProperties _squadSelectionProperties;
		/// <summary>
		/// Null until the first lock event, which counts as no slot locked.
		/// </summary>
		private List<int> _lockedSlots;

		#region implemented abstract members of PixelUnityBehavior

		public override void OnGameContextReady ()
		{
			base.OnGameContextReady ();
			_squadSelectionProperties = new SquadSelectionBehaviour.ShowSquadSelectionProperties {
				SignalClosed = new Signal (),
				SignalSquadChosen = new Signal<SquadSlotData[], bool> (),
				ReportChangeOnClose = true,
				ShowSkipToggle = false,
				ShowWarningText = true,
				AvailableHeroes = GameContext.HeroModelReadOnly.PlayerHeroesReadOnly,
				Squad = GameContext.CampaignModelReadOnly.Squad
			};
			RefreshSquadNotificationIcon ();
		}

		protected override void RegisterEvents ()
		{
			base.RegisterEvents ();
			EventAggregatorGame.Register<CampaignModel.OnApplySquadEvent> (OnApplySquadHandler);
			EventAggregatorGame.Register<HeroModel.OnHeroAddedEvent> (OnHeroAdded);
			EventAggregatorGame.Register<HeroModel.OnHeroRemovedEvent> (OnHeroRemoved);
			EventAggregator.Register<SquadSelectionBehaviour.LockSquadSlotsEvent> (OnLockSquadSlots);
			EventAggregator.Register<SquadSelectionBehaviour.UnlockSquadSlotsEvent> (OnUnlockSquadSlots);
		}

		protected override void UnregisterEvents ()
		{
			base.UnregisterEvents ();
			EventAggregatorGame.Unregister<CampaignModel.OnApplySquadEvent> (OnApplySquadHandler);
			EventAggregatorGame.Unregister<HeroModel.OnHeroAddedEvent> (OnHeroAdded);
			EventAggregatorGame.Unregister<HeroModel.OnHeroRemovedEvent> (OnHeroRemoved);
			EventAggregator.Unregister<SquadSelectionBehaviour.LockSquadSlotsEvent> (OnLockSquadSlots);
			EventAggregator.Unregister<SquadSelectionBehaviour.UnlockSquadSlotsEvent> (OnUnlockSquadSlots);
		}

		#endregion

		public void OnHeroesClicked ()
		{
			this.LogMethod ("SquadComponent.OnHeroesClicked");

			// Clearing before AddOnce leaves exactly one listener per signal, even if an earlier
			// popup ended without firing either one.
			_squadSelectionProperties.SignalClosed.RemoveAll ();
			_squadSelectionProperties.SignalSquadChosen.RemoveAll ();
			_squadSelectionProperties.ReportChangeOnClose = true;
			_squadSelectionProperties.ShowSkipToggle = false;
			_squadSelectionProperties.Squad = GameContext.CampaignModelReadOnly.Squad;

			_squadSelectionProperties.SignalClosed.AddOnce (OnSquadSelectionClosed);
			_squadSelectionProperties.SignalSquadChosen.AddOnce (OnSquadSelectionChosen);


			PresentationContext.PopupModel.OpenPopup<SquadSelectionBehaviour.ShowSquadSelectionProperties> (Popup.SquadSelection, _squadSelectionProperties);

			EventAggregator.Trigger (typeof(CityNotificationsBehaviour.HideCampaignSquadNotificationEvent));

		}

		private void OnSquadSelectionClosed ()
		{
			this.LogMethod ("SquadComponent.OnSquadSelectionClosed");

			// Either callback clears both signals, so the other signal firing later runs no stale
			// handler.
			_squadSelectionProperties.SignalClosed.RemoveAll ();
			_squadSelectionProperties.SignalSquadChosen.RemoveAll ();
		}

		private void OnSquadSelectionChosen (SquadSlotData[] squadSlotsData, bool skipFight)
		{
			this.LogMethod ($"SquadComponent.OnSquadSelectionChosen skipFight:{skipFight}");

			_squadSelectionProperties.SignalClosed.RemoveAll ();
			_squadSelectionProperties.SignalSquadChosen.RemoveAll ();

			AddCommand ((new SetCampaignSquadInput {
				SquadSlots = squadSlotsData
			}));
		}

		private void OnApplySquadHandler (CampaignModel.OnApplySquadEvent evt)
		{
			RefreshSquadNotificationIcon ();
		}

		private void OnHeroRemoved (HeroModel.OnHeroRemovedEvent evt)
		{
			RefreshSquadNotificationIcon ();
		}

		private void OnHeroAdded (HeroModel.OnHeroAddedEvent evt)
		{
			RefreshSquadNotificationIcon ();
		}

		private void RefreshSquadNotificationIcon ()
		{
			// Player level, compared against each slot's UnlockLevel.
			var currentStage = GameContext.PlayerModelReadOnly.GetLevel ();
			var squadIsFull = true;

			// An open slot is empty, not disabled, takes a regular hero, is unlocked by level and
			// not locked by id; one such slot makes the squad not full.
			foreach (var slot in GameContext.CampaignModelReadOnly.Squad.SquadSlots) {
				if (slot.HeroData == null &&
				    slot.SlotDefinition.SquadSlotType != SquadSlotType.Disabled &&
				    slot.SlotDefinition.SquadHeroType == SquadHeroType.Hero &&
				    currentStage >= slot.SlotDefinition.UnlockLevel &&
				    !IsSlotLocked (slot.SlotDefinition.Id)) {
					
					squadIsFull = false;
					break;
				}
			}

			// Even with an open slot, the squad counts as full when every player hero is locked by
			// the campaign or there are no heroes at all, since nothing could fill it.
			if (!squadIsFull) {
				squadIsFull = true;
				foreach (var hero in _context.GameContext.HeroModelReadOnly.PlayerHeroesReadOnly) {
					if (!hero.IsLockedByCampaign) {
						squadIsFull = false;
						break;
					}
				}
			}
			EventAggregator.Trigger<SquadChangedEvent> (new SquadChangedEvent {
				IsSquadFull = squadIsFull
			});
			// The icon shows exactly when the squad is not full.
			SquadNotificationIcon.gameObject.SetActive (!squadIsFull);
		}

		private void OnLockSquadSlots (SquadSelectionBehaviour.LockSquadSlotsEvent evt)
		{
			// Each lock event replaces the previous set of locked slot ids instead of adding to
			// it.
			if (_lockedSlots == null) {
				_lockedSlots = new List<int> ();
			} else {
				_lockedSlots.Clear ();
			}
			foreach (var item in evt.Slots) {
				_lockedSlots.Add (item);
			}
		}

		private void OnUnlockSquadSlots (SquadSelectionBehaviour.UnlockSquadSlotsEvent evt)
		{
			_lockedSlots?.Clear ();
		}

		private bool IsSlotLocked (int slotId)
		{
			// Returns false before any lock event, when the list is still null.
			return _lockedSlots?.Contains (slotId) ?? false;
		}

		private void OnHideSquadNotification (CityNotificationsBehaviour.HideCampaignSquadNotificationEvent evt)
		{
			SquadNotificationIcon.gameObject.SetActive (false);
		}

	}
}
