/*
 * Drives the on-screen body of one fight unit. Init sets the facing and scale, takes an animator
 * from the pool (or falls back to a static sprite) and adds a health bar. AssignFightUnit then
 * subscribes to the fight-wide event lists, and each handler ignores events for other units. The
 * events it handles (damage, heals, skill use, movement, team change and death) become animations,
 * flips, flying text and signals. UpdateVisual places the view through GetUnityPosition. The pool
 * calls OnReturnedPooler, which unassigns the unit, clears listeners and returns the animator, so
 * each Init must be followed by one return before the next Init.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Pooler;
using Surge;
using UnityEngine;
using Random = UnityEngine.Random;
using ProfessionType = DalleMex.Game.ProfessionType;

namespace DalleMex.Presentation
{
    public class UnitView : Behaviour, IPoolState
    {
        private UnitBar UnitBar { get; set; }
        public UnitAnimator UnitAnimator { get; private set; }
        /// <summary>
        /// Falls back to the view's own transform when no animator could be acquired.
        /// </summary>
        public Transform HeadTopTransform => UnitAnimator != null ? UnitAnimator.HeadTopTransform : transform;

        /// <summary>
        /// Set to false on assign; on unassign it takes the unit's alive status, so it keeps the
        /// last known state after the unit is detached.
        /// </summary>
        public bool IsUnitDead { get; private set; }

        public FightBaseBehaviour FightBehaviour { get; private set; }

        public bool IsLeftTeam { get; private set; }
        public bool IsBoss { get; private set; }
        public string Id { get; private set; }

        /// <summary>
        /// Toggled by the pool callbacks; UpdateVisual skips positioning while it is true.
        /// </summary>
        public bool IsInPool;
        public FightCore.Unit Unit;

        public readonly Signal<UnitView> OnRunToPositionReached = new Signal<UnitView>();
        public readonly Signal<Projectile, ProjectileView> OnProjectileViewSpawnedEvent = 
               new Signal<Projectile, ProjectileView>();
        public readonly Signal OnUnitAssigned = new Signal();
        public readonly Signal OnUnitUnassigned = new Signal();

        /// <summary>
        /// Both signals carry the unit's current Hp first and HpMax second, and UnassignFightUnit
        /// removes all their listeners.
        /// </summary>
        public readonly Signal<double, double> SignalDamageReceived = new Signal<double, double>();
        public readonly Signal<double, double> SignalHealReceived = new Signal<double, double>();

        private IHeroDataReadOnly _heroData;
        public SpriteRenderer SpriteRenderer;

        /// <summary>
        /// True from Init until OnReturnedPooler. Each of the two throws when the pairing is
        /// broken.
        /// </summary>
        private bool _isInited;

        /// <summary>
        /// LookLeft and LookRight use this to skip repeated flips unless forced, and
        /// OnUnitChangedTarget uses it to pick the default aim side.
        /// </summary>
        private bool _isLookingLeft = false;
        
        /// <summary>
        /// Filled per assignment from the skill view pool and handed back in RemoveSkillViews.
        /// </summary>
        private readonly List<SkillView> _skillViews = new List<SkillView>();

        private SmallTalkBubble _smallTalkBubble;

        public void Init(IHeroDataReadOnly heroData, bool isLeft, FightBaseBehaviour simulator)
        {
            LogMethod($"UnitView.Init {heroData}");
            // A second Init before the view has gone back through OnReturnedPooler throws.
            if (_isInited)
            {
                throw new Exception("Init before returning to pool");
            }
            _isInited = true;

            IsLeftTeam = isLeft;
            // Forced so the flip runs even if _isLookingLeft already matches from a previous use.
            // With no animator yet, only the sprite is flipped here.
            if (IsLeftTeam)
            {
                LookRight(true);
            }
            else
            {
                LookLeft(true);
            }
            // A unit counts as a boss only when its definition's Tags contain "Boss".
            IsBoss = heroData.GetDefinition().Tags.Contains("Boss");
            Id = heroData.GetDefinition().id;

            _heroData = heroData;
            FightBehaviour = simulator;

            gameObject.name = _heroData.GetName();

            var scale = heroData.Scale;
            transform.localScale = new Vector3(scale, scale, scale);

            // An animator is acquired only when none is held; OnReturnedPooler returns it to the
            // pool and sets it to null, so the next Init acquires a fresh one.
            if (UnitAnimator == null)
            {
                UnitAnimator = PresentationContext.Pools.CatsPool.Acquire(heroData.GetAnimation());
                if (UnitAnimator != null)
                {
                    UnitAnimator.transform.SetParent(transform);
                    // The facing was set above before the animator existed, so its scale is set
                    // here directly: -1 on x when looking left, 1 otherwise.
                    UnitAnimator.transform.localScale = new Vector3(_isLookingLeft ? -1f : 1f, 1f, 1f);
                    UnitAnimator.transform.localPosition = Vector3.zero;
                    // With an animator present the sprite is disabled, so DoFade and DoColor below
                    // only affect the animator.
                    SpriteRenderer.enabled = false;
                    UnitAnimator.Reset();
                    UnitAnimator.EquipWeapon(GameContext.HeroModelReadOnly.GetWeapon(heroData));
                }
                else
                {
                    // Fallback when the pool returns no animator: the static sprite for the hero's
                    // asset id is loaded synchronously and shown.
                    SpriteRenderer.transform.localScale = Vector3.one;
                    SpriteRenderer.transform.localPosition = Vector3.zero;
                    SpriteRenderer.sprite = AssetModel.GetSpriteBlocking(heroData.GetAssetId());
                    Debug.LogWarning($"Failed to load cat: {heroData.GetAnimation()} is it in pool?");
                }
            }

            AddUnitBar();

            // The bar is created shown and then hidden at once; it becomes visible when the run to
            // position completes.
            SetBarVisibility(false);

            // A zero duration and delay reset the tint and alpha immediately, undoing a death fade
            // left from an earlier use.
            DoColor(Color.white, 0, 0);
            DoFade(1, 0, 0);
        }

        public void SetLayer(int layer)
        {
            LogMethod($"UnitView.SetLayer layer:{layer}");
            gameObject?.SetLayer(layer);

            // Only units not on the left team get the mind-controlled head. Without an animator
            // this logs an error after the layer has already been applied.
            if (!IsLeftTeam)
            {
                if (UnitAnimator == null)
                {
                    Log.Error("Missing animator: " + Id);
                    return;
                }
                UnitAnimator.ShowMindcontrolledHead();
            }
        }

        public IHeroDataReadOnly GetHeroData()
        {
            return _heroData;
        }

        public void RunToPosition(Vector3 position, float delay)
        {
            LogMethod($"UnitView.RunToPosition position:{position}");
            // The unit faces toward the destination along x; an equal x counts as facing left.
            if (transform.localPosition.x < position.x)
            {
                LookRight(true);
            }
            else
            {
                LookLeft(true);
            }
    
            // The move speed stat is converted to Unity units and scaled by the stage walk
            // coefficient. SetSpeedBased makes DOLocalMove read this value as a speed, so the
            // duration grows with distance.
            float speed = FightUtils.LogicalUnitsToUnityUnits(_heroData.GetStatValue(StatName.MoveSpeed));
            speed *= Constants.Instance.stage_walk_coef;
            
            transform.DOLocalMove(position, speed)  
                          .SetSpeedBased()
                          .OnStart(() =>
                          {
                              if (UnitAnimator != null)
                              {
                                  UnitAnimator.PlayWalking();
                                  // The random offset is applied on a near-zero delayed call,
                                  // after PlayWalking has started the walk clip.
                                  DelayedCall.To(UnitAnimator.AddRandomOffsetToCurrentAnimation, 0.001f);
                              }
                          })
                          .OnComplete(OnRunToPositionCompleted)
                          .SetEase(Ease.Linear)
                          .SetDelay(delay);
        }

        private void OnRunToPositionCompleted()
        {
            LogMethod("UnitView.OnRunToPositionCompleted");
            // Passing null matches the check in OnEndedMove only while no fight unit is assigned,
            // so the walk stops here only during the pre-assignment run.
            OnEndedMove(null);
            SetBarVisibility(true);
            OnRunToPositionReached.Dispatch(this);
        }

        /// <summary>
        /// Must follow Init, because it uses _heroData and the UnitBar created there. Every
        /// subscription below has a matching Remove in UnassignFightUnit.
        /// </summary>
        public void AssignFightUnit(Unit unit)
        {
            LogMethod($"UnitView.AssignFightUnit unit:{unit}");
            Unit = unit;
            gameObject.name = $"{Unit.Team}_{Unit.Id} {_heroData.GetName()}";

            Unit.Fight.Events.UnitReceivedDamage.Add(OnDamageReceived);
            Unit.Fight.Events.UnitReceivedHeal.Add(OnHealReceived);
            Unit.Fight.Events.UnitUsedSkill.Add(OnSkillUsed);
            Unit.Fight.Events.UnitStartedMove.Add(OnStartedMove);
            Unit.Fight.Events.UnitEndedMove.Add(OnEndedMove);
            Unit.Fight.Events.UnitChangedTeam.Add(OnUnitChangedTeam);
            Unit.Fight.Events.UnitDied.Add(OnDied);
            Unit.Fight.Events.UnitChangedTarget.Add(OnUnitChangedTarget);

            IsUnitDead = false;

            AddSkillViews();

            UnitBar.SetUnit(Unit);

            DoColor(Color.white, 0, 0);
            DoFade(1, 0, 0);
            OnUnitAssigned.Dispatch();
        }

        public void UnassignFightUnit()
        {
            if (Unit == null)
            {
                return;
            }
            LogMethod($"UnitView.UnassignFightUnit unit:{Unit}");


            // The death state is captured before Unit is cleared further down.
            IsUnitDead = !Unit.Status.Alive;

            if (_heroData != null)
            {
                gameObject.name = _heroData.GetName();
            }

            Unit.Fight.Events.UnitDied.Remove(OnDied);
            Unit.Fight.Events.UnitReceivedDamage.Remove(OnDamageReceived);
            Unit.Fight.Events.UnitReceivedHeal.Remove(OnHealReceived);
            Unit.Fight.Events.UnitUsedSkill.Remove(OnSkillUsed);
            Unit.Fight.Events.UnitStartedMove.Remove(OnStartedMove);
            Unit.Fight.Events.UnitChangedTeam.Remove(OnUnitChangedTeam);
            Unit.Fight.Events.UnitEndedMove.Remove(OnEndedMove);
            Unit.Fight.Events.UnitChangedTarget.Remove(OnUnitChangedTarget);
      
            // All external listeners are dropped, not just those of this unit.
            SignalDamageReceived.RemoveAll();
            SignalHealReceived.RemoveAll();

            RemoveSkillViews();
            // Resets the aim while Unit is still set, because OnUnitChangedTarget ignores calls
            // whose unit differs from Unit.
            OnUnitChangedTarget(Unit, null);

            Unit = null;
            SetBarVisibility(false);
            UnitBar.RemoveUnit();
            // Uses Unity's object bool check rather than a plain null comparison.
            if (UnitAnimator)
            {
                UnitAnimator.StopWalking();
            }
            OnUnitUnassigned.Dispatch();
        }

        private void AddSkillViews()
        {
            foreach (var skill in Unit.SkillManager.List)
            {
                AddSkillView(skill);
            }
        }

        private void AddSkillView(Skill skill)
        {
            var data = skill.GetData();

            // The view is looked up by the skill data id; a null result means that skill has no
            // view and is skipped.
            var skillView = PresentationContext.Pools.SkillViewPool.Acquire(data.Id);
            if (skillView != null)
            {
                skillView.transform.SetParent(transform);
                skillView.Init(this, skill);
                _skillViews.Add(skillView);
            }
        }

        private void RemoveSkillViews()
        {
            foreach (var skillView in _skillViews)
            {
                PresentationContext.Pools.SkillViewPool.Return(skillView);
            }
            _skillViews.Clear();
        }

        public void UpdateVisual()
        {
            if (!_isInited)
            {
                return;
            }

            if (IsInPool)
            {
                return;
            }

            // Positions only while a unit and a fight behaviour are both present; passing true
            // adds the current fight offset.
            if (Unit != null && FightBehaviour != null)
            {
                transform.localPosition = GetUnityPosition(Unit.Mover.X, Unit.Mover.Line, true, Unit.Data.SquadPositionIndex);
            }
        }

        private void OnEndedMove(Unit unit = null)
        {
            if (Unit != unit)
            {
                return;
            }
            if (UnitAnimator != null)
            {
                UnitAnimator.StopWalking();
            }
        }

        private void OnStartedMove(Unit unit = null)
        {
            if (Unit != unit)
            {
                return;
            }

            if (UnitAnimator != null)
            {
                UnitAnimator.PlayWalking();
            }

            // The facing follows the mover's flag without force, so repeated move events do not
            // restart the flip tween.
            if (Unit.Mover.IsLookingLeft)
            {
                LookLeft();
            }
            else
            {
                LookRight();
            }
        }

        private void OnUnitChangedTeam(Unit unit)
        {
            if (Unit != unit)
            {
                return;
            }
            LogMethod($"UnitView.OnUnitChangedTeam unit:{unit}");

            // The bar is rebuilt for the flipped team, and the layer is re-applied so SetLayer's
            // head check runs against the new team.
            RemoveUnitBar();
            IsLeftTeam = !IsLeftTeam;
            AddUnitBar();
            UnitBar.SetUnit(Unit);
            OnUnitChangedTarget(unit, null);
            SetLayer(gameObject.layer);
        }

        /// <summary>
        /// Without an animator no pivot offset is added. The global offset
        /// is added to y, and z copies that y.
        /// </summary>
        public Vector3 GetUnityPosition(double logicalX, int line, bool addFightOffset, int squadPositionIndex)
        {
            // Worked example with a global offset of 0.5: a position Y of 200, with unity_to_pixel
            // at 100 and pixel_to_logical at 2, gives 200/100/2 = 1, then 1.5 after the offset.
            float offsetX = FightBehaviour.GlobalUnitOffset;

            float offsetY =  FightUtils.GetFightUnitPositionY(IsLeftTeam, squadPositionIndex) 
                             / (float) Constants.Instance.unity_to_pixel
                             / Constants.Instance.pixel_to_logical;
            offsetY += offsetX;

            float z = offsetY;
            Vector3 pivotOffset = UnitAnimator != null ? UnitAnimator.PositionPivot.localPosition : Vector3.zero;

            if (addFightOffset)
            {
                // The fight offset is in logical units, so it is added before the conversion
                // below.
                int fightOffset = FightBehaviour.GetCurrentFightOffset();
                logicalX += fightOffset;
            }

            // Converting to unity units
            float unit = FightUtils.LogicalUnitsToUnityUnits(logicalX);
            // The per-line x offset is in pixels and is divided into Unity units.
            float lineOffsetX = GameContext.DefinitionsModel.FightPositionDefModel.GetOffsetX(line) / Constants.Instance.unity_to_pixel;

            // Adding the pivot offset shifts the result by the animator pivot's local position;
            // without an animator, zero is added.
            return new Vector3(unit + lineOffsetX, offsetY, z) + pivotOffset;
        }

        private void OnDamageReceived(Unit unit, Projectile projectile, Skill skill, DamageResult damageResult)
        {
            if (Unit != unit)
            {
                return;
            }

            LogMethod($"UnitView.OnDamageReceived damage:{damageResult}");
            // Flashes instantly to a red tint, then tweens back to white over 0.2s after a 0.2s
            // delay.
            DoColor(new Color(1, 0.4f, 0.4f), 0f, 0f);
            DoColor(Color.white, 0.2f, 0.2f);
            if (UnitAnimator != null)
            {
                UnitAnimator.PlayGotHit();
            }

            // The damage text appears at the projectile view's local position when one exists,
            // otherwise at the unit's own position.
            var position = transform.localPosition;
            if (projectile != null)
            {
                var projectileView = FightBehaviour.GetProjectileView(projectile);
                if (projectileView != null)
                {
                    position = projectileView.transform.localPosition;
                }
            }

            SignalDamageReceived.Dispatch(unit.Stats.Hp, unit.Stats.HpMax);

            FightBehaviour.FlyingTextComponent.ShowDamageText(damageResult, position);
        }

        private void OnHealReceived(Unit unit, Projectile projectile, Skill skill, HealingResult healingResult)
        {
            if (Unit != unit)
            {
                return;
            }
            LogMethod($"UnitView.OnHealReceived healing:{healingResult}");

            // Unlike damage, heal text uses world positions.
            var position = transform.position;
            if (projectile != null)
            {
                var projectileView = FightBehaviour.GetProjectileView(projectile);
                if (projectileView != null)
                {
                    position = projectileView.transform.position;
                }
            }

            SignalHealReceived.Dispatch(unit.Stats.Hp, unit.Stats.HpMax);

            FightBehaviour.FlyingTextComponent.ShowHealText(healingResult, position);
        }

        private void OnSkillUsed(Unit unit, Skill skill, Unit target)
        {
            if (Unit != unit)
            {
                return;
            }
            LogMethod($"UnitView.OnSkillUsed unit:{unit} skill:{skill} target:{target}");

            // Only Basic and Special skills trigger an attack animation; other skill types play
            // none.
            if (skill.IsTriggerSkillType(TriggerSkillType.Basic))
            {
                if (UnitAnimator != null)
                {
                    UnitAnimator.PlayBasicAttack();    
                }
            }
            else if (skill.IsTriggerSkillType(TriggerSkillType.Special))
            {
                if (UnitAnimator != null)
                {   
                    UnitAnimator.PlaySpecialAttack();
                }
            }

            // The unit turns only toward targets on the other team. A target at a lower X makes it
            // face left; an equal or higher X makes it face right.
            if (target.Team != unit.Team)
            {
                bool isOpponentInBackOfMe = target.Mover.X < Unit.Mover.X;

                if (isOpponentInBackOfMe)
                {
                    LookLeft();
                }
                else
                {
                    LookRight();
                }
            }
        }

        /// <summary>
        /// The sprite flips immediately, while the animator's x scale is tweened over 0.1s and the
        /// aim is reset when the tween finishes.
        /// </summary>
        public void LookLeft(bool force = false)
        {
            if (_isLookingLeft && !force)
            {
                return;
            }
            _isLookingLeft = true;
            SpriteRenderer.flipX = true;
            if (UnitAnimator != null)
            {
                UnitAnimator.transform.DOScaleX(-1f, 0.1f).OnComplete(OnLookFlipCompleted);
            }
        }

        public void LookRight(bool force = false)
        {
            if (!_isLookingLeft && !force)
            {
                return;
            }
            _isLookingLeft = false;
            SpriteRenderer.flipX = false;
            if (UnitAnimator != null)
            {
                UnitAnimator.transform.DOScaleX(1f, 0.1f).OnComplete(OnLookFlipCompleted);
            }
        }

        private void OnLookFlipCompleted()
        {
            // After a flip, the aim returns to the default point ahead in the new direction.
            OnUnitChangedTarget(Unit, null);
        }
        
        private void OnDied(Unit unit, Skill skill)
        {
            if (Unit != unit)
            {
                return;
            }
            LogMethod("UnitView.OnDied");

            if (UnitAnimator != null)
            {
                UnitAnimator.PlayDead();
            }

            OnUnitChangedTarget(unit, null);
            // The unit fades to fully transparent over 1s, starting after a 2s delay.
            DoFade(0f, 1f, 2f);
            SetBarVisibility(false);
            EventAggregator.Trigger(new OnUnitDiedEvent
                                    {
                                       UnitView = this,
                                       HeroData = _heroData,
                                       CoreLoop = FightBehaviour.CoreLoop
                                    });
        }

        /// <summary>
        /// Does nothing when no bar is held.
        /// </summary>
        private void SetBarVisibility(bool visible)
        {
            if (UnitBar != null)
            {
                if (visible)
                {
                    UnitBar.Show();
                }
                else
                {
                    UnitBar.Hide();
                }
            }
        }

        /// <summary>
        /// The sprite is tweened only while enabled, which holds only when no animator was acquired
        /// in Init.
        /// </summary>
        private void DoFade(float value, float duration, float delay)
        {
            if (UnitAnimator != null)
            {
                UnitAnimator.DoFade(value, duration, delay);
            }
            if (SpriteRenderer.enabled)
            {
                SpriteRenderer.DOFade(value, duration).SetDelay(delay);
            }
        }

        private void DoColor(Color color, float duration, float delay)
        {
            if (UnitAnimator != null)
            {
                UnitAnimator.DoColor(color, duration, delay);
            }
            if (SpriteRenderer.enabled)
            {
                SpriteRenderer.DOColor(color, duration).SetDelay(delay);
            }
        }

        public Transform GetBarrelTransform()
        {
            if (UnitAnimator != null)
            {
                if (UnitAnimator.Barrel == null)
                {
                    // A missing barrel logs an error and falls back to the view's own transform.
                    Log.Error("Missing Barrel on " + UnitAnimator.name + " " + UnitAnimator.WeaponView.name);
                    return transform;
                }
                return UnitAnimator.Barrel;
            }
            return transform;
        }

        public Transform GetPivotTransform()
        {
            if (UnitAnimator != null)
            {
                return UnitAnimator.Pivot;
            }
            return transform;
        }

        private void AddUnitBar()
        {
            PoolsBehaviour pools = PresentationContext.Pools;
            // The bar is acquired from the pool and parented under the fight behaviour's bar
            // container, so FightBehaviour must already be set.
            UnitBar = pools.Acquire<UnitBar>(FightBehaviour.UnitBarContainer);

            UnitBar.SetUnitView(this, IsLeftTeam);
            UnitBar.Show(instant: true);
        }

        private void RemoveUnitBar()
        {
            // The bar is only hidden instantly and its reference dropped.
            if (UnitBar != null)
            {
                UnitBar.Hide(instant: true);
                UnitBar = null;
            }
        }

        private void OnUnitChangedTarget(Unit unit, Unit target)
        {
            if (unit != Unit)
            {
                return;
            }
            // Warriors, and views with no hero data, skip aiming entirely.
            if (_heroData == null || _heroData.Profession == ProfessionType.Warrior)
            {
                return;
            }
            
            // The default aim point is 5 units ahead in the facing direction; a found target
            // view's world position replaces it.
            Vector3 position = transform.position + new Vector3(_isLookingLeft ? -5 : 5,0);
            if (target != null)
            {
                UnitView unitView = FightBehaviour.GetUnitView(target);
                if (unitView != null)
                {
                    position = unitView.transform.position;
                }
            }
            UnitAnimator?.AimOnPosition(position, _isLookingLeft);
        }

        public void AddSmallTalkBubble(SmallTalkBubble bubble)
        {
            // Only one bubble is kept; the previous one is removed instantly before the new one is
            // stored.
            if (_smallTalkBubble != null)
            {
                _smallTalkBubble.RemoveInstant();
            }
            _smallTalkBubble = bubble;
            // Because of the check in OnSmallTalkBubbleRemoved, only a removal of the current
            // bubble clears the reference.
            _smallTalkBubble.SignalRemoved.AddOnce(OnSmallTalkBubbleRemoved);
        }

        private void OnSmallTalkBubbleRemoved(SmallTalkBubble bubble)
        {
            if (_smallTalkBubble == bubble)
            {
                _smallTalkBubble = null;
            }
        }

        public void OnAcquiredPooler()
        {
            IsInPool = false;
        }

        public void OnReturnedPooler()
        {
            LogMethod("UnitView.OnReturnedPooler");

            // Returning a view that was never initialised throws.
            if (!_isInited)
            {
                throw new Exception("Returning to pool witout init");
            }
            _isInited = false;
            IsInPool = true;
            SetLayer(0);
            // Moves the pooled view near (-10000, -10000, -10000), with random jitter inside a
            // radius of 10.
            transform.position = new Vector3(-10000, -10000, -10000) + Random.insideUnitSphere*10;
            OnRunToPositionReached.RemoveAll();
            OnProjectileViewSpawnedEvent.RemoveAll();
            OnUnitAssigned.RemoveAll();
            OnUnitUnassigned.RemoveAll();
            if (_smallTalkBubble != null)
            {
                _smallTalkBubble.Remove();
            }
            // Killing the tweens without completing them keeps a pending run from calling
            // OnRunToPositionCompleted on the pooled view.
            transform.DOKill();
            SpriteRenderer.DOKill();

            // Clearing these first makes UnassignFightUnit skip its name reset and aim reset,
            // because both check _heroData.
            _heroData = null;
            FightBehaviour = null;
            UnassignFightUnit();
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;

            if (PresentationContext != null)
            {
                if (UnitAnimator != null)
                {
                    UnitAnimator.transform.DOKill();
                    PresentationContext.Pools.CatsPool.Return(UnitAnimator);
                    UnitAnimator = null;
                }
                RemoveUnitBar();
            }
            else
            {
                Log.Warning("Warning UnitView.OnReturnedToPool - null PresentationContext");
            }
        }
    }
}
