/*
 * Raises a pending-restart flag whenever a hero locked by the campaign changes: a level-up,
 * advance or evolve, equipping or unequipping an item or weapon, or a level-up of a weapon that
 * hero has equipped. The restart itself waits until the player leaves the hero screens. That
 * happens when the Heroes core loop finishes closing, or when the HeroMenu or HeroDetail popup
 * starts closing. Model changes arrive through EventAggregatorGame and UI events through
 * EventAggregator. RestartCurrentStage sends one request and clears the flag, so several changes
 * in a row lead to a single restart.
 */
using DalleMex.Common;
using static DalleMex.Game.HeroModel;
using static DalleMex.Game.WeaponModel;

namespace DalleMex.Presentation
{
	public class RestartStageOnHeroLevelupComponent : FightComponentBehaviour
	{
		/// <summary>
		/// Set only by the model-change handlers and cleared only by RestartCurrentStage.
		/// </summary>
		bool _isStageRestartRequired;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			EventAggregatorGame.Register<HeroLevelUpedEvent>(OnHeroLeveledUp);
			EventAggregatorGame.Register<OnHeroAdvancedEvent>(OnHeroAdvanced);
			EventAggregatorGame.Register<OnHeroEvolvedEvent>(OnHeroEvolved);
			EventAggregatorGame.Register<OnEquipItemEvent>(OnEquipItem);
			EventAggregatorGame.Register<OnEquipWeaponEvent>(OnEquipWeapon);
			EventAggregatorGame.Register<OnUnEquipItemEvent>(OnUnequipItem);
			EventAggregatorGame.Register<OnUnEquipWeaponEvent>(OnUnequipWeapon);
			EventAggregatorGame.Register<OnWeaponLevelUpedEvent>(OnWeaponLeveledUp);
			EventAggregator.Register<OnLoopCloseCompletedEvent>(OnLoopCloseCompleted);
			EventAggregator.Register<OnPopupCloseStartedEvent>(OnPopupCloseStarted);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregatorGame.Unregister<HeroLevelUpedEvent>(OnHeroLeveledUp);
			EventAggregatorGame.Unregister<OnHeroAdvancedEvent>(OnHeroAdvanced);
			EventAggregatorGame.Unregister<OnHeroEvolvedEvent>(OnHeroEvolved);
			EventAggregatorGame.Unregister<OnEquipItemEvent>(OnEquipItem);
			EventAggregatorGame.Unregister<OnEquipWeaponEvent>(OnEquipWeapon);
			EventAggregatorGame.Unregister<OnUnEquipItemEvent>(OnUnequipItem);
			EventAggregatorGame.Unregister<OnUnEquipWeaponEvent>(OnUnequipWeapon);
			EventAggregatorGame.Unregister<OnWeaponLevelUpedEvent>(OnWeaponLeveledUp);
			EventAggregator.Unregister<OnLoopCloseCompletedEvent>(OnLoopCloseCompleted);
			EventAggregator.Unregister<OnPopupCloseStartedEvent>(OnPopupCloseStarted);
		}

		private void OnWeaponLeveledUp(OnWeaponLevelUpedEvent evt)
		{
			// The weapon event carries no hero, so the hero is found through EquippedBy. An
			// unequipped weapon or an unknown hero id leaves the flag unchanged.
			if (evt.WeaponData.IsEquipped())
			{
				int heroId = evt.WeaponData.EquippedBy();
				var hero = GameContext.HeroModelReadOnly.GetHero(heroId);
				if (hero != null && hero.IsLockedByCampaign)
				{
					_isStageRestartRequired = true;
				}
			}
		}

		private void OnEquipItem(OnEquipItemEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}
		private void OnEquipWeapon(OnEquipWeaponEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}
		private void OnUnequipItem(OnUnEquipItemEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}
		private void OnUnequipWeapon(OnUnEquipWeaponEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}
		private void OnHeroLeveledUp(HeroLevelUpedEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}

		private void OnHeroAdvanced(OnHeroAdvancedEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}
		private void OnHeroEvolved(OnHeroEvolvedEvent evt)
		{
			if (evt.HeroData.IsLockedByCampaign)
			{
				_isStageRestartRequired = true;
			}
		}

		private void OnLoopCloseCompleted(OnLoopCloseCompletedEvent evt)
		{
			// Closing any other core loop leaves the flag set until the Heroes loop closes or one
			// of the two popups closes.
			if (_isStageRestartRequired && evt.CoreLoop == CoreLoop.Heroes)
			{
				RestartCurrentStage();
			}
		}
		private void OnPopupCloseStarted(OnPopupCloseStartedEvent evt)
		{
			if (_isStageRestartRequired)
			{
				// A PopupId equals at most one of the two values, so one close produces at most
				// one request.
				if(evt.PopupId == Popup.HeroMenu)
				{
					RestartCurrentStage();
				}
				if(evt.PopupId == Popup.HeroDetail)
				{
					RestartCurrentStage();
				}
			}
		}
		void RestartCurrentStage()
		{
			EventAggregator.Trigger(new CampaignRestartStageRequestedEvent());
			// Clearing the flag means later popup or loop closes send no further requests until
			// another change on a campaign-locked hero sets it again.
			_isStageRestartRequired = false;
		}
	}
}
