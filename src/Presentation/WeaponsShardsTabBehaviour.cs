/*
 * Lists the player's weapon shards that have an amount above zero as pooled slots under Container.
 * The slots are created once in OnGameContextReady and kept in a map from shard data to slot.
 * OnShardChanged keeps the map in step. It returns a slot to the pool when its amount drops to
 * zero or below, refreshes the amount of a slot it already has, and acquires a new slot otherwise.
 * Shard icon clicks open the shard detail popup only while the parent is active.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class WeaponsShardsTabBehaviour : TabBehaviour
	{
		public Transform Container;
		
		/// <summary>
		/// Holds one pooled slot per shown shard; whether a key is present decides between refresh
		/// and add in OnShardChanged.
		/// </summary>
		private Dictionary<IShardDataReadOnly, ShardSlot> _shardIcons;

		bool _initialized;
		
		#region Presenter

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			CreateIcons();

			_initialized = true;
		}
		#endregion

		#region Functions

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			EventAggregatorGame.Register<ShardModel.OnShardChangedEvent>(OnShardChanged);
			EventAggregator.Register<ShardIcon.OnClickedEvent>(OnShardIconClicked);
		}
		
		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregatorGame.Unregister<ShardModel.OnShardChangedEvent>(OnShardChanged);
			EventAggregator.Unregister<ShardIcon.OnClickedEvent>(OnShardIconClicked);
		}
		
		private void CreateIcons()
		{
			_shardIcons = new Dictionary<IShardDataReadOnly, ShardSlot>();
			foreach (IShardDataReadOnly shardData in GameContext.ShardModelReadOnly.PlayerShardsReadOnly)
			{
				if (shardData.GetAmount() > 0 && shardData.ShardType == ShardType.Weapon)
				{
					AddShardIcon(shardData);
				}
			}
		}
		
		public override void OnActivateParent()
		{
		}

		private void UpdateShardIcons(List<IShardDataReadOnly> Shards)
		{
			// Slots go back to the pool with removeFromDictionary false, because removing keys
			// while enumerating Keys would throw; the map is cleared once afterwards.
			foreach (IShardDataReadOnly shardData in _shardIcons.Keys)
			{
				RemoveShardIcon(shardData, false);
			}
			_shardIcons.Clear();
			
			foreach (IShardDataReadOnly shardData in Shards)
			{
				AddShardIcon(shardData);
			}
		}

		private void AddShardIcon(IShardDataReadOnly shardData)
		{
			PoolsBehaviour pools = PresentationContext.Pools;
			ShardSlot shardSlot = pools.Acquire<ShardSlot>(Container);
			shardSlot.SetShardData(shardData, Popup.None);
			// Uses indexer assignment rather than Add, so a shard already present has its entry
			// replaced instead of throwing.
			_shardIcons[shardData] = shardSlot;
		}
		
		private void RemoveShardIcon(IShardDataReadOnly shardData, bool removeFromDictionary)
		{
			ShardSlot shardSlot = _shardIcons[shardData];
			PresentationContext.Pools.Return<ShardSlot>(shardSlot);
			if (removeFromDictionary)
			{
				_shardIcons.Remove(shardData);
			}
		}
		#endregion
		
		/* ### EVENTS BEGIN ### */
		private void OnShardIconClicked(ShardIcon.OnClickedEvent evt)
		{
			if(!_parent.IsActive)
			{
				return;
			}

			if (evt.ShardIcon.ParentPopup == Popup.None)
			{
				Log.Debug("On shard clicked");

				Context.PopupModel.OpenPopup(Popup.ShardDetail, new ShardDetailBehaviour.OpenProperties
				{
					ShardData = evt.ShardIcon.GetShardData()
					,ReadOnly = false
				});
			}
		}

		private void OnShardChanged(ShardModel.OnShardChangedEvent evt)
		{
			if (evt.shardData.ShardType == ShardType.Weapon)
			{
				// An amount of zero or below removes the slot if there is one; such a shard with
				// no slot is ignored.
				if (evt.shardData.GetAmount() <= 0)
				{
					//remove
					if (_shardIcons.ContainsKey(evt.shardData))
					{
						RemoveShardIcon(evt.shardData, true);
					}
				}
				else if (_shardIcons.ContainsKey(evt.shardData))
				{
					ShardSlot shardSlot = _shardIcons[evt.shardData];
					shardSlot.RefreshAmount();
				}
				else
				{
					//add
					AddShardIcon(evt.shardData);
				}
			}
		}
		/* ### EVENTS END ### */
	}
}
