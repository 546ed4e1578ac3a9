/*
 * Tracks the projectiles of this component's own core loop, updates their views every tick and
 * shows "Miss" or "Evaded" flying text at the right place. When a unit spawns, its view's
 * projectile-spawned signal is wired to OnUnitSpawnedProjectile, which records the projectile and
 * its view and registers hit and end listeners that drop the map entry again. Fight start
 * subscribes the miss and dodge handlers and fight end removes them. Stage end returns every
 * recorded view to its pool and empties both collections. Tick is driven by the presentation
 * context once OnGameContextReady has registered this component.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.FightCore;
using UnityEngine;

namespace DalleMex.Presentation
{
	public class ProjectilesComponent : FightComponentBehaviour, ITickable
	{
		/// <summary>
		/// Holds only projectiles still in flight, because hit or end removes their entry, so
		/// UpdateVisual walks just the live ones.
		/// </summary>
		internal readonly Dictionary<Projectile, ProjectileView> ProjectileToProjectileViewMap = new Dictionary<Projectile, ProjectileView>();
		/// <summary>
		/// Keeps every view registered since the last stage end, even after its map entry is gone,
		/// so DisposeProjectiles can return all of them to the pool.
		/// </summary>
		readonly HashSet<ProjectileView> _projectileViews = new HashSet<ProjectileView>();

		public override void OnGameContextReady()
		{
			base.OnGameContextReady();
			PresentationContext.AddTickableBehaviour(this);
		}

		protected override void RegisterEvents()
		{
			base.RegisterEvents();
			EventAggregator.Register<FightStartedEvent>(OnFightStarted);
			EventAggregator.Register<FightEndedEvent>(OnFightEnded);
			EventAggregator.Register<StageEndedEvent>(OnStageEnded);
			EventAggregator.Register<UnitSpawnedEvent>(OnUnitSpawned);
			EventAggregator.Register<UnitRemovedEvent>(OnUnitRemoved);
		}

		protected override void UnregisterEvents()
		{
			base.UnregisterEvents();
			EventAggregator.Unregister<FightStartedEvent>(OnFightStarted);
			EventAggregator.Unregister<FightEndedEvent>(OnFightEnded);
			EventAggregator.Unregister<StageEndedEvent>(OnStageEnded);
			EventAggregator.Unregister<UnitSpawnedEvent>(OnUnitSpawned);
			EventAggregator.Unregister<UnitRemovedEvent>(OnUnitRemoved);
		}

		void OnUnitSpawned(UnitSpawnedEvent evt)
		{
			// Events from other core loops share the aggregator and are ignored here; every
			// handler below applies the same check.
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}

			evt.UnitView.OnProjectileViewSpawnedEvent.Add(OnUnitSpawnedProjectile);
		}

		void OnUnitRemoved(UnitRemovedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}

			evt.UnitView.OnProjectileViewSpawnedEvent.Remove(OnUnitSpawnedProjectile);
		}

		void OnFightStarted(FightStartedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}

			evt.Fight.Events.UnitMissed.Add(OnUnitMissed);
			evt.Fight.Events.UnitDodged.Add(OnUnitDodged);
		}

		void OnFightEnded(FightEndedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}

			// RemoveAll drops every listener on these signals, not only the two handlers added in
			// OnFightStarted.
			evt.Fight.Events.UnitMissed.RemoveAll();
			evt.Fight.Events.UnitDodged.RemoveAll();
		}

		void OnStageEnded(StageEndedEvent evt)
		{
			if (evt.CoreLoop != CoreLoop)
			{
				return;
			}

			DisposeProjectiles();
		}

		void OnUnitMissed(Unit unit, Projectile projectile, Skill skill)
		{
			// The text defaults to the unit's pivot in world space. It moves to the projectile
			// view's localPosition only while that projectile is still in the map.
			Vector3 showEffectPosition = FightBaseBehaviour.FightComponent.GetUnitView(unit).GetPivotTransform().position;

			if (projectile != null)
			{
				ProjectileView projectileView = GetProjectileView(projectile);
				if (projectileView != null)
				{
					showEffectPosition = projectileView.transform.localPosition;
				}
			}

			EventAggregator.Trigger(
				new ShowFlyingTextRequestedEvent() { CoreLoop = CoreLoop, Position = showEffectPosition, Text = "Miss" }
			);
		}

		void OnUnitDodged(Unit unit, Projectile projectile, Skill skill)
		{
			Vector3 showEffectPosition = FightBaseBehaviour.FightComponent.GetUnitView(unit).GetPivotTransform().position;

			if (projectile != null)
			{
				ProjectileView projectileView = GetProjectileView(projectile);
				if (projectileView != null)
				{
					showEffectPosition = projectileView.transform.localPosition;
				}
			}

			EventAggregator.Trigger(
				new ShowFlyingTextRequestedEvent() { CoreLoop = CoreLoop, Position = showEffectPosition, Text = "Evaded" }
			);
		}

		/// <summary>
		/// Returns null once the projectile has hit or ended, because its entry has been removed by
		/// then.
		/// </summary>
		public ProjectileView GetProjectileView(Projectile projectile)
		{
			if (ProjectileToProjectileViewMap.ContainsKey(projectile))
			{
				return ProjectileToProjectileViewMap[projectile];
			}

			return null;
		}

		private void OnUnitSpawnedProjectile(Projectile projectile, ProjectileView projectileView)
		{
			// Dictionary.Add throws on a duplicate key, so an earlier entry for the same
			// projectile is removed first and the new view replaces it.
			if (ProjectileToProjectileViewMap.ContainsKey(projectile))
			{
				ProjectileToProjectileViewMap.Remove(projectile);
			}

			ProjectileToProjectileViewMap.Add(projectile, projectileView);
			_projectileViews.Add(projectileView);
			
			// Both a hit and an end call RemoveProjectile. If both fire, the second
			// Dictionary.Remove finds no key and does nothing.
			projectile.OnEnd.AddOnce(OnProjectileEnded);
			projectile.OnHit.AddOnce(OnProjectileHit);
			// Reparenting under this component makes the localPosition read in OnUnitMissed and
			// OnUnitDodged relative to this transform.
			projectileView.transform.SetParent(transform);
			projectileView.ClearTrails();
		}

		void RemoveProjectile(Projectile projectile)
		{
			ProjectileToProjectileViewMap.Remove(projectile);
		}

		private void OnProjectileEnded(Projectile projectile)
		{
			RemoveProjectile(projectile);
		}

		private void OnProjectileHit(Projectile projectile, Unit unit)
		{
			RemoveProjectile(projectile);
		}

		private void DisposeProjectiles()
		{
			// Iterates the set rather than the map, so views of projectiles that already hit or
			// ended are also pooled.
			foreach (ProjectileView projectileView in _projectileViews)
			{
				projectileView.ReturnToPool();
			}
			_projectileViews.Clear();
			ProjectileToProjectileViewMap.Clear();
		}

		public void Tick()
		{
			UpdateVisual();
		}
		
		private void UpdateVisual()
		{
			foreach (ProjectileView projectileView in ProjectileToProjectileViewMap.Values)
			{
				projectileView.UpdateVisual();
			}
		}
	}
}
