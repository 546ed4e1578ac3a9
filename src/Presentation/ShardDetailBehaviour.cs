/*
 * Shows one shard's detail popup with its title, description, slot and buttons. Draw chooses
 * between Sell and Summon by comparing the owned amount with SummonAmount, and it re-runs whenever
 * a shard-changed event reports this shard. Summoning a single unit checks storage, queues a
 * summon command, disables input and waits once for the heroes-added event, which closes this
 * popup and opens the new-heroes popup. Larger amounts are routed to the summon or sell popups,
 * and Details opens a level-1 preview of the target hero or weapon.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;

namespace DalleMex.Presentation
{
	public class ShardDetailBehaviour : PopupBehaviour<ShardDetailBehaviour.OpenProperties>
	{
		public class OpenProperties : PopupProperties
		{
			public IShardDataReadOnly ShardData;
			public bool ReadOnly;

			public float OverrideCameraDepth;
		}

		/// <summary>
		/// Ready means the owned amount reaches SummonAmount, so a summon is possible.
		/// </summary>
		private enum State
		{
			Ready,
			UnReady
		}

		public TextMeshProUGUI TitleText;
		public TextMeshProUGUI DescriptionText;

		public ShardSlot ShardSlot;

		public Button DetailsButton;

		public Button SellButton;
		public Button SummonButton;

		public Camera Camera;
		private float _cameraDepth;
		private IShardDataReadOnly _shardData;
		private State _state;

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PopupId = Popup.ShardDetail;

			_state = State.UnReady;
			_cameraDepth = Camera.depth;
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			EventAggregatorGame.Register<ShardModel.OnShardChangedEvent>(OnShardChanged);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregatorGame.Unregister<ShardModel.OnShardChangedEvent>(OnShardChanged);
            // This also drops a pending one-shot heroes-added handler from OnSummon if the view is
            // torn down before that event arrives.
            EventAggregatorGame.Unregister<HeroModel.OnHeroesAddedEvent>(OnHeroesAdded);
		}

		private void OnShardChanged(ShardModel.OnShardChangedEvent evt)
		{
			if (evt.shardData.Equals(_shardData))
			{
				Draw();
			}
		}

		protected override void OnActivateStarted(OpenProperties properties)
		{
			base.OnActivateStarted(properties);

			Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;

			ShowNoCurrencies();
			_shardData = properties.ShardData;
			TitleText.text = GameContext.ShardModelReadOnly.GetShardTitle(_shardData);
			DescriptionText.text = _shardData.Description;
			ShardSlot.SetShardData(_shardData, PopupId);
			Draw();

			if (properties.ReadOnly)
			{
				// Read-only mode hides the action buttons after Draw, overriding the visibility
				// Draw just set.
				SellButton.gameObject.SetActive(false);
				SummonButton.gameObject.SetActive(false);
				DetailsButton.gameObject.SetActive(false);
			}
		}

		private void Draw()
		{
			ShardSlot.RefreshAmount();

			// For example, owning 10 with a SummonAmount of 10 is Ready, so Summon shows and Sell
			// hides; owning 9 shows Sell instead.
			if (_shardData.GetAmount() >= _shardData.SummonAmount)
			{
				_state = State.Ready;
			}
			else
			{
				_state = State.UnReady;
			}

			if (_state == State.UnReady)
			{
				SellButton.gameObject.SetActive(true);
				SummonButton.gameObject.SetActive(false);
			}
			else
			{
				SellButton.gameObject.SetActive(false);
				SummonButton.gameObject.SetActive(true);
			}

			// detil button visibility
			if (!String.IsNullOrEmpty(_shardData.TargetId))
			{
				DetailsButton.gameObject.SetActive(true);
			}
			else
			{
				DetailsButton.gameObject.SetActive(false);
			}
		}

		public void OnSellClicked()
		{
			Context.PopupModel.OpenPopup<ShardSellBehaviour.OpenProperties>(Popup.ShardSell, new ShardSellBehaviour.OpenProperties() { ShardData = _shardData });
			DeactivateView(true);
		}

		public void OnDetailsClicked()
		{
			// The preview data is created from the target's def_id at level 1. Shard types other
			// than Hero and Weapon throw.
			switch (_shardData.ShardType)
			{
				case ShardType.Hero:
					int defId = GameContext.DefinitionsModel.HeroDefModel.GetDefinition(_shardData.TargetId).def_id;
					
                    IHeroDataReadOnly heroData = GameContext.HeroModelReadOnly.CreateNewHeroData(defId, 1);
                    Context.PopupModel.OpenPopup<HeroDetailBehaviour.OpenProperties>(Popup.HeroDetail, new HeroDetailBehaviour.OpenProperties() { State = HeroDetailBehaviour.State.FromShard, HeroData = heroData, SortedHeroes = null });
					break;

				case ShardType.Weapon:
					int weaponDefId = GameContext.DefinitionsModel.WeaponsDefModel.GetDefinition(_shardData.TargetId).def_id;

					IWeaponDataReadOnly weaponData = GameContext.WeaponModelReadOnly.CreateNewWeaponData(weaponDefId, 1);
					Context.PopupModel.OpenPopup<WeaponDetailBehaviour.OpenProperties>(Popup.WeaponDetail, new WeaponDetailBehaviour.OpenProperties() { WeaponData = weaponData, State = WeaponDetailBehaviour.State.FromShard, ReadOnly = false });
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void OnSummonClicked()
		{
			// The division is done before the cast to double, so Math.Floor receives an
			// already-divided value; for example, 25 owned with a SummonAmount of 10 gives a count
			// other than 1 and opens the summon popup.
			int summonsCount = (int)Math.Floor((double)(_shardData.GetAmount()/_shardData.SummonAmount));
			// Exactly one possible summon is carried out here; any other count goes to the
			// ShardSummon popup, where the amount is chosen.
			if (summonsCount == 1)
			{
				OnSummon();
			}
			else
			{
				Context.PopupModel.OpenPopup<ShardSummonBehaviour.OpenProperties>(Popup.ShardSummon, new ShardSummonBehaviour.OpenProperties() { ShardData = _shardData });
				DeactivateView(true);
			}
		}

		private void OnSummon()
		{
			int amount = 1;
			bool isEnough = false;

			// Only Hero and Weapon shards set isEnough; any other type keeps false and falls
			// through to the storage message.
			switch (_shardData.ShardType)
			{
				case ShardType.Hero:
					isEnough = GameContext.HeroModelReadOnly.IsEnoughStorageCapacity(amount);
					break;

				case ShardType.Weapon:
					isEnough = GameContext.WeaponModelReadOnly.IsEnoughStorageCapacity(amount);
					break;
			}

			if (isEnough)
			{
				// Input stays disabled until OnHeroesAdded, which also restores it. The handler is
				// registered before the command is queued, so the event cannot be missed.
				IsInteractable = false;
				EventAggregatorGame.RegisterOnce<HeroModel.OnHeroesAddedEvent>(OnHeroesAdded);

				AddCommand(new SummonFromShardCommandInputData() { ShardDefId = _shardData.def_id, Amount = amount });
			}
			else
			{
				Context.PopupModel.OpenPopup<InfoPopupBehaviour.OpenProperties>(Popup.InfoPopup, new InfoPopupBehaviour.OpenProperties() { Title = "Insufficient storage capacity", Message = "Buy more storage in Training Camp." });
			}
		}

		private void OnHeroesAdded(HeroModel.OnHeroesAddedEvent evt)
		{
			DeactivateView(true);
			IsInteractable = true;

			Context.PopupModel.OpenPopup<NewHeroesBehaviour.OpenProperties>(Popup.NewHeroes, new NewHeroesBehaviour.OpenProperties() { SummonType = SummonType.Shard, ShowCount = false, Heroes = evt.Heroes, NewHeroes = evt.NewHeroes });
		}
	}
}
