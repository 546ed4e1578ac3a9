/*
 * Moves the on-screen projectile so it follows the logic projectile from the firing unit's barrel
 * to its target, then plays an impact and returns itself to the pool. Init binds a pooled view to
 * a Projectile and the fight behaviour, subscribes to its hit and end events and to the fight's
 * death event, and resets visuals through InitInternal. Each UpdateVisual call advances the
 * transform toward the aim point in proportion to how far the logic projectile moved along X,
 * scaled by an optional speed curve and lifted by an optional trajectory curve. A hit, or coming
 * close to the last aim point after the projectile ended or its target died, triggers PlayImpact,
 * which schedules ReturnToPool; OnReturnedPooler then drops the subscriptions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Pooler;
using Shared.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DalleMex.Presentation
{
    public class ProjectileView : Behaviour, IPoolState
    {
        /// <summary>
        /// Raises the aim point half a unit above the target pivot before the random jitter is
        /// added.
        /// </summary>
        private static readonly Vector3 ConstantOffset = new Vector3(0, 0.5f, 0);
        /// <summary>
        /// Shared by all projectile views, so each trigger's string is built once per enum value.
        /// </summary>
        private static readonly Dictionary<ProjectileAnimationTriggers, string> TriggerToStringMap = new Dictionary<ProjectileAnimationTriggers, string>();

        /// <summary>
        /// When any trajectory curve exists, one is picked per flight, together with the speed
        /// curve at the same index if there is one.
        /// </summary>
        public List<AnimationCurve> TrajectoryCurves;
        public List<AnimationCurve> SpeedCurves;

        /// <summary>
        /// Aim jitter is up to 0.3 either way on x and y; the trajectory height factor lies between
        /// 0.9 and 1.1.
        /// </summary>
        private const float RandomOffset = 0.3f;
        private const float CurveRandomOffset = 0.1f;
        private float _curveOffsetCoef;

        private Animator _animator;

        public Projectile Projectile;

        private FightBaseBehaviour _fightBehaviour;

        private Vector3 _randomTargetOffset;
        /// <summary>
        /// Logic X of the projectile at the previous moving step; each step's logic movement is
        /// measured from it.
        /// </summary>
        private double _myLastLogicalX;
        private double _myLastLogicalMoveDistance;
        /// <summary>
        /// Largest per-step logic movement seen so far, reused to keep the view moving once the
        /// logic projectile stops.
        /// </summary>
        private double _myHighestLogicalMoveDistance;
        private Vector3 _startPosition;
        private Vector3 _myPreviousPosition;
        
        /// <summary>
        /// Refreshed every step while the target is tracked, and left frozen once the target is
        /// disjoined.
        /// </summary>
        private Vector3 _targetPosition;

        /// <summary>
        /// True from PlayTrail until an impact plays; while false, UpdatePosition does not move the
        /// view and PlayImpact does nothing.
        /// </summary>
        private bool _isImpactReady;

        private List<TrailRenderer> _trails;

        private AnimationCurve _chosenTrajectoryCurve;
        private AnimationCurve _chosenSpeedCurve;

        private List<ParticleSystem> _particles;

        private Tween _delayedPoolTween;
        /// <summary>
        /// Makes ReturnToPool run once, so a second call after the delayed return does nothing.
        /// </summary>
        private bool _isInPool;

        /// <summary>
        /// Set when the logic projectile ends or its target dies; from then on the aim point stops
        /// following the target and impact comes from proximity.
        /// </summary>
        private bool _isTargetDisjoined;

        private float _speedCoef;

        /// <summary>
        /// Components are gathered once, including inactive children, and reused across pool
        /// cycles.
        /// </summary>
        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _trails = new List<TrailRenderer>(GetComponentsInChildren<TrailRenderer>(true));
            _particles = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
        }

        /// <summary>
        /// Any null argument logs an error and returns before any field is changed.
        /// </summary>
        public void Init(SkillView skillView, Projectile projectile, FightBaseBehaviour fightSimulator)
        {
            if (skillView == null)
            {
                Log.Error($"Error {nameof(ProjectileView)}.{nameof(Init)} {nameof(skillView)} is null!");
                return;
            }

            if (skillView.UnitView == null)
            {
                Log.Error($"Error {nameof(ProjectileView)}.{nameof(Init)} {nameof(skillView)}.{nameof(skillView.UnitView)} is null!");
                return;
            }

            if (projectile == null)
            {
                Log.Error($"Error {nameof(ProjectileView)}.{nameof(Init)} {nameof(projectile)} is null!");
                return;
            }

            if (fightSimulator == null)
            {
                Log.Error($"Error {nameof(ProjectileView)}.{nameof(Init)} {nameof(fightSimulator)} is null!");
                return;
            }

            Projectile = projectile;
            _fightBehaviour = fightSimulator;
            gameObject.SetLayer(fightSimulator.gameObject.layer);

            // AddOnce: the hit and end hooks fire at most once per Init. A reused view must be
            // Init'ed again to be notified again.
            projectile.OnHit.AddOnce(OnProjectileHit);
            projectile.OnEnd.AddOnce(OnProjectileEnded);
            // Lets the view stop tracking a target that dies mid-flight; OnReturnedPooler removes
            // this handler.
            projectile.TargetUnit.Fight.Events.UnitDied.Add(OnUnitDied);

            // Sets the logic baseline to the projectile's current X, so the first step counts only
            // movement made after spawn.
            _myLastLogicalX = Projectile.Mover.X;

            var barrelTransform = skillView.UnitView.GetBarrelTransform();

            var startPosition = barrelTransform.position;
            transform.position = startPosition;

            transform.localScale = skillView.UnitView.transform.localScale;

            // A second trail clear runs 0.01 seconds later, after the jump to the barrel position,
            // so no streak from the view's previous spot remains.
            DelayedCall.To(ClearTrails, 0.01f);

            // Example: random values of 0.1 and -0.2 give an aim point 0.1 to the right of and 0.3
            // above the target pivot.
            _randomTargetOffset = ConstantOffset + new Vector3(Random.Range(-RandomOffset, RandomOffset), Random.Range(-RandomOffset, RandomOffset));

            // Only when there is no trajectory look at target during init
            if (TrajectoryCurves.Count == 0)
            {
                LookAtTarget();
            }

            InitInternal();
        }

        /// <summary>
        /// Resets per-flight state; being internal, it can be called from elsewhere in the assembly
        /// without binding a new projectile.
        /// </summary>
        internal void InitInternal()
        {
            _isTargetDisjoined = false;
            _isInPool = false;
            _startPosition = _myPreviousPosition = transform.position;

            // Particles are rewound to time zero and restarted, so a reused view does not carry on
            // its previous effect.
            foreach (var particle in _particles)
            {
                particle.time = 0;
                particle.Simulate(0, true, true);
                particle.Play();
            }

            if (TrajectoryCurves.Count > 0)
            {
                _chosenTrajectoryCurve = TrajectoryCurves.Random();
                _curveOffsetCoef = 1 + Random.Range(-CurveRandomOffset, CurveRandomOffset);

                // IndexOf gives the first matching position, so SpeedCurves must follow the order
                // of TrajectoryCurves. With no speed curve at that index, _chosenSpeedCurve keeps
                // its value, which ReturnToPool sets to null.
                var index = TrajectoryCurves.IndexOf(_chosenTrajectoryCurve);

                if (index < SpeedCurves.Count)
                {
                    _chosenSpeedCurve = SpeedCurves[index];
                }
            }

            ClearTrails();
            PlayTrail();
        }

        public void ClearTrails()
        {
            if (_trails != null)
            {
                foreach (var trail in _trails)
                {
                    trail.Clear();
                }
            }
        }

        private void StopTrailRenderers()
        {
            foreach (var trail in _trails)
            {
            }
        }

        private void StartTrailRenderers()
        {
            foreach (var trail in _trails)
            {
            }
        }
        
        private void PlayTrail()
        {
            StartTrailRenderers();
            if (_animator != null && _animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(ProjectileAnimationTriggers.trail));
            }

            // This flag is what lets UpdatePosition move the view and PlayImpact fire.
            _isImpactReady = true;
        }

        /// <summary>
        /// Runs at most once per flight. Clearing _isImpactReady also halts movement, and
        /// ReturnToPool is then scheduled after the configured impact delay.
        /// </summary>
        private void PlayImpact()
        {
            if (_isImpactReady)
            {
                StopTrailRenderers();

                _isImpactReady = false;

                if (_animator != null && _animator.isActiveAndEnabled)
                {
                    _animator.SetTrigger(TriggerToString(ProjectileAnimationTriggers.impact));
                }

                // Kept so ReturnToPool can kill the pending call if the view is returned before it
                // fires.
                _delayedPoolTween = DelayedCall.To(ReturnToPool, Constants.Instance.fight_projectile_impact_pool_delay);
            }
        }

        private void OnProjectileHit(Projectile projectile, Unit unit)
        {
            PlayImpact();
        }

        public void UpdateVisual()
        {
            UpdatePosition();
        }

        /// <summary>
        /// Each step moves the view by the real distance left times the share of the logic gap
        /// covered since the last step. Example: 4 world units from the aim point, and the
        /// projectile at X 10 with its target at X 2 after moving 2: 4 × 2 / 8 = 1, which the speed
        /// coefficient then scales.
        /// </summary>
        private void UpdatePosition()
        {
            if (!_isImpactReady)
            {
                return;
            }

            if (!_isTargetDisjoined)
            {
                var targetUnit = Projectile.TargetUnit;
                var targetUnitView = _fightBehaviour.GetUnitView(targetUnit);

                if (Projectile == null || targetUnit == null || targetUnitView == null)
                {
                    return;
                }

                _targetPosition = targetUnitView.GetPivotTransform().position;

                _targetPosition += _randomTargetOffset;
            }
            
            var currentRealPositionDistance = Vector3.Distance(transform.position, _targetPosition);

            // Logic gap still left after the latest logic move, used as the denominator of the
            // step ratio.
            var totalLogicalDistanceBetweenWeaponAndTarget = Math.Abs(Projectile.Mover.X - Projectile.TargetUnit.Mover.X);
            
            var currentLogicalDistance = Math.Abs(_myLastLogicalX - Projectile.Mover.X);

            _myPreviousPosition = transform.position;

            // After the end or death the logic X may stop changing; reusing the largest step seen
            // keeps the view flying to the frozen aim point at its top pace.
            if (_isTargetDisjoined && Math.Abs(currentLogicalDistance) < 0.01)
            {
                currentLogicalDistance = _myHighestLogicalMoveDistance;
            }

            if (currentLogicalDistance > 0)
            {
                UpdateSpeedCoef(_targetPosition);

                var moveDistance = (float) (currentRealPositionDistance * currentLogicalDistance / totalLogicalDistanceBetweenWeaponAndTarget);

                moveDistance *= _speedCoef;
                var newPosition = Vector3.MoveTowards(_myPreviousPosition, _targetPosition, moveDistance);

                transform.position = newPosition;

                HandleTrajectory(_targetPosition);

                _myLastLogicalX = Projectile.Mover.X;
                _myLastLogicalMoveDistance = currentLogicalDistance;

                if (_myHighestLogicalMoveDistance < _myLastLogicalMoveDistance)
                {
                    _myHighestLogicalMoveDistance = _myLastLogicalMoveDistance;
                }
            }

            // Proximity impact applies only once disjoined, since a tracked target gets its impact
            // from the hit event; the check uses the position from before this step's move.
            if (Vector3.Distance(_myPreviousPosition, _targetPosition) < 0.2f && _isTargetDisjoined)
            {
                PlayImpact();
            }
        }

        /// <summary>
        /// The coefficient is the speed curve sampled at flight progress, measured as straight
        /// distance from the start over the start-to-aim distance; for example, 3 of 6 units
        /// samples the curve at 0.5. Without a curve the coefficient is 1.
        /// </summary>
        public void UpdateSpeedCoef(Vector3 targetPosition)
        {
            if (_chosenSpeedCurve != null)
            {
                var totalDistance = Vector3.Distance(_startPosition, targetPosition);
                var currentTransformPositionDist = Vector3.Distance(_startPosition, transform.position);
                var progress = currentTransformPositionDist / totalDistance;

                var speedDist = _chosenSpeedCurve.Evaluate(progress);

                _speedCoef = speedDist;
            }
            else
            {
                _speedCoef = 1;
            }
        }

        /// <summary>
        /// Adds the curve value at the current progress, times the random height factor, to the
        /// already moved position. Because this happens on every step, the curve acts as a per-step
        /// vertical push rather than an absolute height.
        /// </summary>
        public void HandleTrajectory(Vector3 targetPosition)
        {
            if (_chosenTrajectoryCurve != null)
            {
                var totalDistance = Vector3.Distance(_startPosition, targetPosition);
                var currentTransformPositionDist = Vector3.Distance(_startPosition, transform.position);
                var progress = currentTransformPositionDist / totalDistance;

                var yOffset = _chosenTrajectoryCurve.Evaluate(progress);

                yOffset *= _curveOffsetCoef;

                transform.position = transform.position + new Vector3(0, yOffset, 0);

                // Aims one step further along the last displacement, so the sprite faces its
                // direction of travel.
                var worldPosition = transform.position + (transform.position - _myPreviousPosition);
                LookAtTarget(worldPosition);
            }
        }

        /// <summary>
        /// Does nothing if the projectile, its target or the target's view is missing.
        /// </summary>
        private void LookAtTarget()
        {
            if (Projectile == null || Projectile.TargetUnit == null || _fightBehaviour.GetUnitView(Projectile.TargetUnit) == null)
            {
                return;
            }

            var targetUnit = Projectile.TargetUnit;
            var targetUnitView = _fightBehaviour.GetUnitView(targetUnit);

            var targetPosition = targetUnitView.GetPivotTransform().position;

            targetPosition += _randomTargetOffset;

            LookAtTarget(targetPosition);
        }

        /// <summary>
        /// Rotates only around z, pointing the local x axis at the target; a target straight above
        /// gives 90 degrees. The cyan line is a debug line drawn in the editor's scene view.
        /// </summary>
        public void LookAtTarget(Vector3 targetPosition)
        {
            var dir = targetPosition - transform.position;
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0f, 0f, angle);
            Debug.DrawLine(transform.position, targetPosition, Color.cyan);
        }

        private void OnProjectileEnded(Projectile me)
        {
            _isTargetDisjoined = true;
        }

        /// <summary>
        /// Deactivates the object, forgets the chosen curves and kills any pending delayed return
        /// before handing the view to the pool.
        /// </summary>
        public void ReturnToPool()
        {
            if (_isInPool)
            {
                return;
            }

            _isInPool = true;

            gameObject.SetActive(false);
            _chosenSpeedCurve = null;
            _chosenTrajectoryCurve = null;

            if (_delayedPoolTween != null)
            {
                _delayedPoolTween.Kill();
            }

            _delayedPoolTween = null;

            ClearTrails();
            PresentationContext.Pools.ProjectileViewPool.Return(this);
            ClearTrails();
        }

        /// <summary>
        /// Called by the pool on acquire; reactivates the object that ReturnToPool deactivated.
        /// </summary>
        public void OnAcquiredPooler()
        {
            gameObject.SetActive(true);
            ClearTrails();
        }

        /// <summary>
        /// Removes the subscriptions Init made; the death handler is skipped when the target is
        /// null.
        /// </summary>
        public void OnReturnedPooler()
        {
            if (Projectile != null)
            {
                Projectile.OnEnd.Remove(OnProjectileEnded);
                Projectile.OnHit.Remove(OnProjectileHit);
                Projectile.TargetUnit?.Fight.Events.UnitDied.Remove(OnUnitDied);
            }
        }

        /// <summary>
        /// Editor-side counterpart of ReturnToPool that hands the view back through WeaponView and
        /// removes the hit and end handlers.
        /// </summary>
        public void ReturnToEditorPool()
        {
            WeaponView.ReturnToPool(this);

            if (Projectile != null)
            {
                Projectile.OnEnd.Remove(OnProjectileEnded);
                Projectile.OnHit.Remove(OnProjectileHit);
            }
        }

        public void AcquireFromEditorPool()
        {
            ClearTrails();
        }

        /// <summary>
        /// Plays the impact animation and stops movement as PlayImpact does, but schedules no
        /// return to the pool.
        /// </summary>
        public void PlayFakeImpact()
        {
            if (_isImpactReady)
            {
                _isImpactReady = false;

                if (_animator != null && _animator.isActiveAndEnabled)
                {
                    _animator.SetTrigger(TriggerToString(ProjectileAnimationTriggers.impact));
                }
            }
        }

        /// <summary>
        /// Only the projectile's own target matters; deaths of other units are ignored.
        /// </summary>
        private void OnUnitDied(Unit unit, Skill skill)
        {
            if (unit == Projectile.TargetUnit)
            {
                _isTargetDisjoined = true;
            }
        }

        /// <summary>
        /// Fills the shared cache the first time each trigger is requested.
        /// </summary>
        private static string TriggerToString(ProjectileAnimationTriggers trigger)
        {
            if (!TriggerToStringMap.ContainsKey(trigger))
            {
                TriggerToStringMap.Add(trigger, trigger.ToString());
            }

            return TriggerToStringMap[trigger];
        }
    }
}
