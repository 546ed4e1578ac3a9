/*
 * Presents a pooled weapon: it fires animator triggers for attacks and death, fades and tints its
 * sprites through tracked tweens, rotates toward aim targets, and restores a neutral state when
 * returned to its pool. Tweens from DoFade and DoColor are stored so Reset can kill them together,
 * and a return parks the object far from the scene. A second, editor-time path fires fake
 * projectiles from the barrel child through a static queue pool keyed by prefab name and shared by
 * all instances; Start must create the queues before Update or GetFromPool index into them.
 */
namespace DalleMex.Presentation
{
    using System;
    using System.Collections.Generic;
    using Anima2D;
    using DG.Tweening;
    using Pooler;
    using UnityEngine;
    using Utils;
    using Object = UnityEngine.Object;
    using Random = UnityEngine.Random;

    [SelectionBase]
    public class WeaponView : Behaviour, IPoolState
    {
        /// <summary>
        /// Name of the child transform that Awake looks up as the projectile launch point.
        /// </summary>
        private const string barrel = "barrel";
        public ProjectileView ProjectileBasicAttackPrefab;
        public ProjectileView ProjectileSpecialAttackPrefab;
        /// <summary>
        /// Seconds the fake projectile waits before it starts moving.
        /// </summary>
        public float ProjectileDelay = 0.25f;
        internal Transform Barrel;
        private Animator _animator;
        private List<SpriteMeshInstance> _spriteMeshes;
        private List<SpriteRenderer> _spritesRenderers;
        private List<Tween> _tweens;
        /// <summary>
        /// Passed to a speed-based move tween, so it is read as units per second rather than as a
        /// duration.
        /// </summary>
        public float ProjectileSpeed = 0f;
        /// <summary>
        /// Static and shared by every WeaponView; created lazily in ValidatePoolState and keyed by
        /// projectile prefab name.
        /// </summary>
        private static Dictionary<string, Queue<ProjectileView>> _editorProjectilePool = null;
        /// <summary>
        /// Both sizes are overwritten every frame in Update from the queue counts.
        /// </summary>
        public int ProjectilePoolSizeBasic;
        public int ProjectilePoolSizeSpecial;
        /// <summary>
        /// Caches each trigger's name so ToString runs once per trigger value.
        /// </summary>
        private static readonly Dictionary<WeaponAnimationTriggers, string> TriggerToStringMap = new Dictionary<WeaponAnimationTriggers, string>();

        #region UNITY

        private void Awake()
        {
            _animator = GetComponent<Animator>();

            Barrel = this.transform.FindInChildren(barrel);

            _tweens = new List<Tween>();
            // Sprite lists are captured once here; children added later are not faded or tinted.
            _spriteMeshes = new List<SpriteMeshInstance>(this.GetComponentsInChildren<SpriteMeshInstance>());
            _spritesRenderers = new List<SpriteRenderer>(this.GetComponentsInChildren<SpriteRenderer>());
        }

        #endregion

        public void Reset()
        {
            this.KillAllTweens();
            this.ResetAim();
            
            // Rebind followed by a zero-time Update puts the animator back in its default pose at
            // once.
            if (_animator != null && _animator.isActiveAndEnabled)
            {
                _animator.Rebind();
                _animator.Update(0f);
            }
        }

        private void KillAllTweens()
        {
            foreach (Tween t in _tweens)
            {
                t.Kill();
            }

            _tweens.Clear();
        }

        #region POOL_INTERFACE

        public void OnAcquiredPooler()
        {
            // Zero-duration tweens restore full opacity and a white tint, undoing fades or tints
            // left from the previous use.
            this.DoFade(1f, 0.0f, 0.0f);
            this.DoColor(Color.white, 0.0f, 0.0f);
        }

        public void OnReturnedPooler()
        {
            this.Reset();

            // Parks the object near (-10000, -10000, -10000) with a random offset of up to 10
            // units.
            this.transform.position = new Vector3(-10000.0f, -10000.0f, -10000.0f) + Random.insideUnitSphere * 10f;
        }

        #endregion

        #region PUBLIC

        public void DoFade(float value, float duration, float delay)
        {
            foreach (SpriteMeshInstance t in _spriteMeshes)
            {
                // Mesh tweens are not killed first, unlike the sprite renderers below, so earlier
                // ones keep running until Reset clears them.
                _tweens.Add(t.DOFade(value, duration).SetDelay(delay));
            }

            foreach (SpriteRenderer t in _spritesRenderers)
            {
                // Earlier tweens on this renderer are killed so they cannot overwrite the new
                // fade.
                t.DOKill();
                _tweens.Add(t.DOFade(value, duration).SetDelay(delay));
            }
        }

        public void DoColor(Color color, float duration, float delay)
        {
            foreach (SpriteMeshInstance t in _spriteMeshes)
            {
                _tweens.Add(t.DOColor(color, duration).SetDelay(delay));
            }

            foreach (SpriteRenderer t in _spritesRenderers)
            {
                t.DOKill();
                _tweens.Add(t.DOColor(color, duration).SetDelay(delay));
            }
        }

        public void PlayBasicAttack()
        {
            if (_animator != null && _animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(WeaponAnimationTriggers.basicAttack));
            }
        }

        public void PlaySpecialAttack()
        {
            if (_animator != null && _animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(WeaponAnimationTriggers.specialAttack));
            }
        }

        public void PlayDead()
        {
            if (_animator != null && _animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(WeaponAnimationTriggers.dead));
            }
        }

        public void PlayResurrect()
        {
            
        }

        #endregion
        
        #region EDITOR TIME

        public void PlayBasicAttackWithFakeProjectile()
        {
            if (_animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(WeaponAnimationTriggers.basicAttack));
            }

            if (ProjectileBasicAttackPrefab != null)
            {
                // Integer Random.Range excludes its maximum, so the x offset is 4 to 19 and the y
                // offset is -3 to 2.
                Vector3 targetPosition = this.transform.position + new Vector3(Random.Range(4, 20), Random.Range(-3, 3), 0f);

                ProjectileView newProjectile = GetFromPool(ProjectileBasicAttackPrefab);

                LaunchFakeProjectile(newProjectile, targetPosition);
            }
        }

        public void PlaySpecialAttackWithFakeProjectile()
        {
            if (_animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(WeaponAnimationTriggers.specialAttack));
            }

            if (ProjectileSpecialAttackPrefab != null)
            {
                Vector3 targetPosition = this.transform.position + new Vector3(Random.Range(4, 20), Random.Range(-3, 3), 0f);

                ProjectileView newProjectile = GetFromPool(ProjectileSpecialAttackPrefab);

                LaunchFakeProjectile(newProjectile, targetPosition);
            }
        }

        private void LaunchFakeProjectile(ProjectileView projectileView, Vector3 targetPosition)
        {
            projectileView.transform.position = Barrel.position;

            projectileView.LookAtTarget(targetPosition);

            projectileView.ClearTrails();

            // Speed-based, so duration follows distance: 10 units at a speed of 5 take 2 seconds,
            // after ProjectileDelay.
            projectileView.transform.DOMove(targetPosition, ProjectileSpeed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetDelay(ProjectileDelay)
                .OnStart(() =>
                         {
                             // The projectile is activated only when the tween starts, after the
                             // delay, so it is not seen sitting at the barrel.
                             projectileView.gameObject.SetActive(true);
                             projectileView.InitInternal();
                         })
                .OnUpdate(() =>
                          {
                              projectileView.UpdateSpeedCoef(targetPosition);
                              projectileView.HandleTrajectory(targetPosition);
                          })
                .OnComplete(() =>
                            {
                                projectileView.PlayFakeImpact();
                                // The projectile goes back to the editor pool 2 seconds after
                                // impact.
                                DelayedCall.To(projectileView.ReturnToEditorPool, 2.0f);
                            });
        }

        private static ProjectileView GetFromPool(ProjectileView projectilePrefab)
        {
            // Throws if Start has not created a queue for this prefab name.
            Queue<ProjectileView> queue = _editorProjectilePool[projectilePrefab.name];

            if (queue.Count == 0)
            {
                ProjectileView copy = Instantiate(projectilePrefab);
                // Instantiate changes the copy's name, so it is reset to the prefab name to let
                // ReturnToPool find the same queue.
                copy.name = projectilePrefab.name;

                return copy;
            }
            else
            {
                ProjectileView copy = queue.Dequeue();
                copy.AcquireFromEditorPool();

                return copy;
            }
        }

        public static void ReturnToPool(ProjectileView projectileView)
        {
            Queue<ProjectileView> queue = _editorProjectilePool[projectileView.name];
            queue.Enqueue(projectileView);
            // Parks the projectile far away instead of deactivating it.
            projectileView.transform.position = new Vector3(-10000.0f, -10000.0f, -10000.0f);
        }

        /// <summary>
        /// Ensures the shared pool and a queue for this prefab's name exist; a null prefab is
        /// skipped, so no queue is made for it.
        /// </summary>
        private static void ValidatePoolState(ProjectileView projectileView)
        {
            if (projectileView == null)
            {
                return;
            }

            if (_editorProjectilePool == null)
            {
                _editorProjectilePool = new Dictionary<string, Queue<ProjectileView>>();
            }

            if (_editorProjectilePool.ContainsKey(projectileView.name) == false)
            {
                _editorProjectilePool.Add(projectileView.name, new Queue<ProjectileView>());
            }
        }

        private void Start()
        {
            ValidatePoolState(ProjectileBasicAttackPrefab);
            ValidatePoolState(ProjectileSpecialAttackPrefab);
        }

        private void Update()
        {
            // Each prefab is checked before indexing, matching the null prefabs that
            // ValidatePoolState skipped.
            if (ProjectileBasicAttackPrefab != null)
            {
                ProjectilePoolSizeBasic = _editorProjectilePool[ProjectileBasicAttackPrefab.name].Count;
            }

            if (ProjectileSpecialAttackPrefab != null)
            {
                ProjectilePoolSizeSpecial = _editorProjectilePool[ProjectileSpecialAttackPrefab.name].Count;
            }
        }
        #endregion

        private static string TriggerToString(WeaponAnimationTriggers trigger)
        {
            if (TriggerToStringMap.ContainsKey(trigger) == false)
            {
                TriggerToStringMap.Add(trigger, trigger.ToString());
            }

            return TriggerToStringMap[trigger];
        }
        
        // AIM

        public void AimOnPosition(Vector3 targetPosition, bool isLookingLeft)
        {
            // Example: a target one unit right and one unit up gives 45 degrees; when looking
            // left, 180 is added, giving 225.
            Vector3 dir = targetPosition - this.transform.position;

            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            if (isLookingLeft)
            {
                angle += 180f;
            }
            
            // A random delay of 0 to 0.1 seconds is added before the 0.1-second rotation.
            transform.DORotate(new Vector3(0f, 0f, angle), 0.1f).SetDelay(Random.Range(0f, 0.1f));
        }

        private void ResetAim()
        {
            // Kills every tween on the transform, including aim rotations, before zeroing the
            // rotation.
            transform.DOKill();
            transform.localEulerAngles = Vector3.zero;
        }
    }
}
