/*
 * Spawns the visual for each projectile that this view's unit releases during a fight. Init
 * subscribes to the fight's projectile-release event and OnReturnedPooler unsubscribes, so the
 * handler is live only while the view is out of the pool. The handler keeps only this unit's
 * releases, runs a chain of guard checks, acquires a pooled projectile view by the weapon's prefab
 * name, binds it to the logic projectile and announces it through the unit view.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class BasicAttackSkillView : SkillView
    {
        public override void Init(UnitView unitView, Skill skill)
        {
            base.Init(unitView, skill);
            // Must follow base.Init, which sets UnitView, used here to reach the fight's events.
            UnitView.Unit.Fight.Events.UnitReleasedProjectile.Add(OnUnitReleasedProjectile);
        }

        public override void OnReturnedPooler()
        {
            // Unsubscribes before base.OnReturnedPooler clears UnitView, which this line needs.
            UnitView.Unit.Fight.Events.UnitReleasedProjectile.Remove(OnUnitReleasedProjectile);
            base.OnReturnedPooler();
        }

        private void OnUnitReleasedProjectile(Unit unit, Projectile projectile)
        {
            // The event fires for every unit in the fight, so other units' releases are dropped.
            if (unit != Unit)
            {
                return;
            }

            if (UnitView == null)
            {
                return;
            }

            if (UnitView.UnitAnimator == null)
            {
                return;
            }

            var weaponView = UnitView.UnitAnimator.WeaponView;

            if (weaponView == null)
            {
                Log.Warning("Unit " + UnitView.name + " has no weapon");
                return;
            }

            if (weaponView.ProjectileBasicAttackPrefab == null)
            {
                Log.Warning($"{nameof(BasicAttackSkillView)}.{nameof(OnUnitReleasedProjectile)} - {nameof(WeaponView.ProjectileBasicAttackPrefab)} is null for weapon: {weaponView.gameObject.name}");
                return;
            }

            if (projectile == null)
            {
                Log.Error($"Error {nameof(BasicAttackSkillView)}.{nameof(OnUnitReleasedProjectile)} - {nameof(projectile)} is null!");
                return;
            }

            // Pooled views are looked up by name, so the pool entry must carry the prefab's name.
            var projectileView = PresentationContext.Pools.ProjectileViewPool.Acquire(weaponView.ProjectileBasicAttackPrefab.name);

            if (projectileView == null)
            {
                Log.Error($"Projectile {weaponView.ProjectileBasicAttackPrefab.name} from weapon: {weaponView.gameObject.name} is not in projectile pool!");
                return;
            }

            projectileView.Init(this, projectile, UnitView.FightBehaviour);
            UnitView.OnProjectileViewSpawnedEvent.Dispatch(projectile, projectileView);
        }
    }
}
