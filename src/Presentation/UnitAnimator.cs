/*
 * Drives the visuals of one pooled unit. Awake caches the Animator, sorting group, bone pose,
 * sprite renderers and head objects. The Play methods then turn gameplay events into Animator
 * triggers and bools on the body, on the mind-controlled eyes animator when one is set, and on any
 * front and back weapon views. Weapons are acquired from WeaponViewPool and handed back on
 * unequip. Fade and color tweens are kept in one list so Reset can kill them. Reset restores the
 * captured pose, animator state, colors, head and weapons, and OnReturnedPooler runs it before
 * parking the object far away.
 */
using System;
using System.Collections.Generic;
using Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

using Anima2D;
using DalleMex.Game;
using DalleMex.Pooler;

namespace DalleMex.Presentation
{
    /// <summary>
    /// SelectionBase makes a click on any child sprite in the Unity scene view select this object.
    /// Callers reach the weapon transforms and views through the internal fields below.
    /// </summary>
    [SelectionBase]
    public class UnitAnimator : Behaviour, IPoolState
    {
        /// <summary>
        /// Compares enum values directly and hashes each one as its int value, so the static name
        /// cache can use the enum as a key without the default comparer.
        /// </summary>
        private struct UnitAnimationTriggersComparer : IEqualityComparer<UnitAnimationTriggers>
        {
            public bool Equals(UnitAnimationTriggers x, UnitAnimationTriggers y)
            {
                return x == y;
            }

            public int GetHashCode(UnitAnimationTriggers obj)
            {
                return (int) obj;
            }
        }
        
        /// <summary>
        /// Same direct comparison and int hash as the trigger comparer, used for the bool-parameter
        /// name cache.
        /// </summary>
        private struct UnitAnimationBoolsComparer : IEqualityComparer<UnitAnimationBools>
        {
            public bool Equals(UnitAnimationBools x, UnitAnimationBools y)
            {
                return x == y;
            }

            public int GetHashCode(UnitAnimationBools obj)
            {
                return (int) obj;
            }
        }
        
        /// <summary>
        /// Normal heads are moved to this layer instead of being deactivated while the
        /// mind-controlled head shows. ShowNormalHead moves them back to the parent's layer.
        /// </summary>
        private const int InvisibleHeadLayer = 1;

        /// <summary>
        /// Static caches shared by every instance and filled lazily by TriggerToString and
        /// BoolToString. Each enum member's name must match an Animator parameter name, because
        /// that string is what gets passed to the Animator.
        /// </summary>
        private static readonly Dictionary<UnitAnimationTriggers, string> TriggerToStringMap = new Dictionary<UnitAnimationTriggers, string>(new UnitAnimationTriggersComparer());
        private static readonly Dictionary<UnitAnimationBools, string> BoolToStringMap = new Dictionary<UnitAnimationBools, string>(new UnitAnimationBoolsComparer());

        /// <summary>
        /// Filled once in Awake by AddHead. The first list gets up to five expression heads, and
        /// the second gets HeadEnemy if it exists.
        /// </summary>
        private readonly List<GameObject> _normalHeads = new List<GameObject>();
        private readonly List<GameObject> _mindControlledHeads = new List<GameObject>();

        /// <summary>
        /// Starts as the unit's own transform, becomes the equipped weapon's barrel in EquipWeapon,
        /// and goes back to the unit's transform in UnequipWeapon.
        /// </summary>
        internal Transform Barrel;
        internal Transform Pivot;
        internal Transform PositionPivot;
        internal Transform WeaponContainer;
        internal Transform WeaponBackContainer;
        
        internal Transform HeadTopTransform;

        internal WeaponView WeaponView;
        internal WeaponView WeaponViewBack;

        private Animator _animator;
        /// <summary>
        /// Set only by AddEnemyEyes and cleared by ShowNormalHead. Every Play method null-checks
        /// it, so the eyes animator is driven only while the mind-controlled head is shown.
        /// </summary>
        private Animator _enemyEyesAnimator;
        private List<SpriteMeshInstance> _spriteMeshes;
        private List<SpriteRenderer> _spritesRenderers;
        
        /// <summary>
        /// Holds the tweens started by DoFade, DoColor and the delayed call in PlayDead, so
        /// KillAllTweens can stop them together.
        /// </summary>
        private List<Tween> _tweens;
        
        /// <summary>
        /// Parallel arrays indexed like _bones, holding the local pose each bone had at Awake.
        /// Reset writes that pose back.
        /// </summary>
        private Bone2D[] _bones;
        private Vector3[] _bonePositions;
        private Quaternion[] _boneRotations;

        /// <summary>
        /// Assigned in Awake when PresentationContext exists. Otherwise it must be set before
        /// EquipWeapon or UnequipWeapon touch a weapon.
        /// </summary>
        [HideInInspector]public WeaponViewPool WeaponViewPool;

        public SortingGroup SortingGroup { get; private set; }

        /// <summary>
        /// Caches components and child transforms by name. Each lookup that can fail either logs or
        /// falls back to the unit's own transform, so later code rarely sees null.
        /// </summary>
        void Awake()
        {
            if (PresentationContext != null)
            {
                WeaponViewPool = PresentationContext.Pools.WeaponViewPool;
            }
            
            _animator = GetComponent<Animator>();
            
            // Looks on this object first, then in its children. A missing group is only logged,
            // but Reset later writes SortingGroup.sortingOrder.
            SortingGroup = GetComponent<SortingGroup>();
            if (SortingGroup == null)
            {
                SortingGroup = GetComponentInChildren<SortingGroup>();
            }

            if (SortingGroup == null)
            {
                Log.Error("Missing sorting group on: " + gameObject.name);
            }

            _tweens = new List<Tween>();

            // Captures the rest pose exactly as the bones stand at Awake, which is the pose Reset
            // returns to.
            _bones = GetComponentsInChildren<Bone2D>();
            _bonePositions = new Vector3[_bones.Length];
            _boneRotations = new Quaternion[_bones.Length];

            for (var i = 0; i < _bones.Length; i++)
            {
                var bone = _bones[i];
                _bonePositions[i] = bone.transform.localPosition;
                _boneRotations[i] = bone.transform.localRotation;
            }

            // WeaponBackContainer has no fallback and may stay null. EquipWeapon throws if a back
            // prefab is then requested.
            WeaponContainer = transform.FindInChildren("bone-weapon");
            WeaponBackContainer = transform.FindInChildren("weaponBack");
            HeadTopTransform = transform.FindInChildren("head-top");
            if (HeadTopTransform == null)
            {
                Log.Warning("Warning UnitAnimator " + gameObject.name + " is missing head-top empty gameobject!");
                HeadTopTransform = transform;
            }

            Pivot = transform;
            // Tries "pivot", then "Pivot", and falls back to the unit's own transform when neither
            // child exists.
            Pivot = transform.FindInChildren("pivot");
            if (Pivot == null)
            {
                Pivot = transform.FindInChildren("Pivot");
                if (Pivot == null)
                {
                    Pivot = transform;
                }
            }

            PositionPivot = transform;
            PositionPivot = transform.FindInChildren("position-pivot");
            if (PositionPivot == null)
            {
                PositionPivot = transform;
            }

            Barrel = transform;
            if (Barrel == null)
            {
                Log.Warning("Missing barrel on " + gameObject.name);
                Barrel = transform;
            }

            // The true argument includes inactive children, so sprites that are currently hidden
            // still get faded and colored.
            _spriteMeshes = new List<SpriteMeshInstance>(GetComponentsInChildren<SpriteMeshInstance>(true));

            _spritesRenderers = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>(true));
            
            // A missing head is only warned about and left out of its list.
            AddHead("HeadAttack", _normalHeads);
            AddHead("HeadFear", _normalHeads);
            AddHead("HeadHappy", _normalHeads);
            AddHead("HeadIdle", _normalHeads);
            AddHead("HeadWink", _normalHeads);
            AddHead("HeadEnemy", _mindControlledHeads);
        }

        /// <summary>
        /// Looks up the HeadEnemy object again to get its Animator. If the object has none, the
        /// field stays null and only a warning is logged.
        /// </summary>
        private void AddEnemyEyes()
        {
            var eyesTransform = transform.FindInChildren("HeadEnemy");
            if (eyesTransform != null)
            {
                _enemyEyesAnimator = eyesTransform.GetComponent<Animator>();
                if (_enemyEyesAnimator == null)
                {
                    Log.Warning("Missing HeadEnemy Animator on: " + gameObject.name);
                }
            }
        }

        /// <summary>
        /// Adds the named child to the given list, or logs a warning if the unit has no child with
        /// that name.
        /// </summary>
        private void AddHead(string headName, List<GameObject> list)
        {
            var normal = gameObject.FindInChildren(headName);
            if (normal != null)
            {
                list.Add(normal);
            }
            else
            {
                Log.Warning("Unit " + gameObject.name + " is missing head: " + headName);
            }
        }

        /// <summary>
        /// Normal heads stay active and are only moved back to the parent's layer, and only when a
        /// parent exists. Enemy heads are deactivated. Dropping the eyes animator stops the Play
        /// methods from driving it.
        /// </summary>
        public void ShowNormalHead()
        {
            foreach (var normalHead in _normalHeads)
            {
                if (transform.parent != null)
                {
                    normalHead.SetLayer(transform.parent.gameObject.layer);
                }
            }

            foreach (var enemyHead in _mindControlledHeads)
            {
                enemyHead.gameObject.SetActive(false);
            }
            _enemyEyesAnimator = null;
        }

        /// <summary>
        /// The mirror of ShowNormalHead: normal heads are hidden by layer, enemy heads are
        /// activated, and the eyes animator is looked up so later Play calls reach it.
        /// </summary>
        public void ShowMindcontrolledHead()
        {
            foreach (var normalHead in _normalHeads)
            {
                normalHead.SetLayer(InvisibleHeadLayer);
            }

            foreach (var enemyHead in _mindControlledHeads)
            {
                enemyHead.SetActive(true);
            }
            AddEnemyEyes();
        }

        void Start()
        {
        }

        /// <summary>
        /// Forwards the front and back prefab names from the weapon definition.
        /// </summary>
        public void EquipWeapon(IWeaponDataReadOnly weaponData)
        {
            EquipWeapon(weaponData.Definition.prefab_main, weaponData.Definition.prefab_back);
        }
        
        /// <summary>
        /// Unequips first so any previous views go back to the pool. Each acquired view is
        /// parented, its local transform is zeroed, and it takes its container's layer so it
        /// renders with the unit. If acquisition fails, only an error is logged and Barrel remains
        /// the unit's transform.
        /// </summary>
        public void EquipWeapon(string prefabMain, string prefabBack)
        {
            UnequipWeapon();

            WeaponView = WeaponViewPool.Acquire(prefabMain);
            if (WeaponView != null)
            {
                WeaponView.transform.SetParent(WeaponContainer);

                WeaponView.transform.localPosition = Vector3.zero;
                WeaponView.transform.localEulerAngles = Vector3.zero;
                WeaponView.transform.localScale = Vector3.one;

                WeaponView.gameObject.SetLayer(WeaponContainer.gameObject.layer);

                Barrel = WeaponView.Barrel;
            }
            else
            {
                Log.Error("UnitAnimator.EquipWeapon missing WeaponView: " + prefabMain);
            }

            // A null or empty back prefab means no back weapon. If the throw is reached, the front
            // weapon has already been equipped.
            if (!string.IsNullOrEmpty(prefabBack))
            {
                if (WeaponBackContainer == null)
                {
                    throw new Exception("UnitAnimator is missing WeaponBackContainer but prefab_back is specified as: " + prefabBack + " on: " + gameObject.name);
                }
                
                WeaponViewBack = WeaponViewPool.Acquire(prefabBack);
                if (WeaponViewBack != null)
                {
                    WeaponViewBack.transform.SetParent(WeaponBackContainer);

                    WeaponViewBack.transform.localPosition = Vector3.zero;
                    WeaponViewBack.transform.localEulerAngles = Vector3.zero;
                    WeaponViewBack.transform.localScale = Vector3.one;

                    WeaponViewBack.gameObject.SetLayer(WeaponBackContainer.gameObject.layer);
                }
                else
                {
                    Log.Error("UnitAnimator.EquipWeapon missing WeaponViewBack: " + prefabBack);
                }
            }
        }

        /// <summary>
        /// Returns both views to the pool and clears the fields. Reset calls this so a reused unit
        /// starts unarmed.
        /// </summary>
        private void UnequipWeapon()
        {
            if (WeaponView != null)
            {
                WeaponViewPool.ReturnWeaponView(WeaponView);
                WeaponView = null;

                Barrel = transform;
            }

            if (WeaponViewBack != null)
            {
                WeaponViewPool.ReturnWeaponView(WeaponViewBack);
                WeaponViewBack = null;
            }
        }

        /// <summary>
        /// Every Play and Stop method returns early while the Animator is inactive or disabled,
        /// such as after Pause. The request is then dropped, not queued.
        /// </summary>
        public void PlayWalking()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetBool(BoolToString(UnitAnimationBools.isWalking), true);
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetBool(BoolToString(UnitAnimationBools.isWalking), true);
            }
        }

        /// <summary>
        /// Random.value lies in [0,1], so the Animator is stepped forward by up to one second.
        /// Units started together then show different frames, and the eyes get the same offset to
        /// stay in step with the body.
        /// </summary>
        public void AddRandomOffsetToCurrentAnimation()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }

            float randomOffset = UnityEngine.Random.value;
            _animator.Update(randomOffset);
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.Update(randomOffset);
            }
        }

        public void StopWalking()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetBool(BoolToString(UnitAnimationBools.isWalking), false);
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetBool(BoolToString(UnitAnimationBools.isWalking), false);
            }
        }

        /// <summary>
        /// Sets the same trigger on the body and, if present, on the eyes so both animators play
        /// matching states.
        /// </summary>
        public void PlayGotHit()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.gotHit));
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetTrigger(TriggerToString(UnitAnimationTriggers.gotHit));
            }
        }

        /// <summary>
        /// Weapon views also play their attack, but only when the body Animator passed the active
        /// check.
        /// </summary>
        public void PlayBasicAttack()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.basicAttack));
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetTrigger(TriggerToString(UnitAnimationTriggers.basicAttack));
            }

            if (WeaponView != null)
            {
                WeaponView.PlayBasicAttack();
            }

            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlayBasicAttack();
            }
        }

        public void PlaySpecialAttack()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.specialAttack));
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetTrigger(TriggerToString(UnitAnimationTriggers.specialAttack));
            }
            
            if (WeaponView != null)
            {
                WeaponView.PlaySpecialAttack();
            }

            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlaySpecialAttack();
            }
        }

        /// <summary>
        /// The eyes animator is disabled 1.1 seconds after the dead trigger. That delayed call is
        /// stored in _tweens, so Reset cancels it if the unit is recycled first.
        /// </summary>
        public void PlayDead()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.dead));
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetTrigger(TriggerToString(UnitAnimationTriggers.dead));
                _tweens.Add(DelayedCall.To(DisableEnemyEyesAnimator, 1.1f));
            }

            if (WeaponView != null)
            {
                WeaponView.PlayDead();
            }
            
            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlayDead();
            }
        }

        public void PlayResurrect()
        {
            if (!_animator.isActiveAndEnabled)
            {
                return;
            }
            _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.resurrect));
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.SetTrigger(TriggerToString(UnitAnimationTriggers.resurrect));
            }
            
            if (WeaponView != null)
            {
                WeaponView.PlayResurrect();
            }

            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlayResurrect();
            }
        }

        /// <summary>
        /// Unlike PlayBasicAttack, this skips the eyes and still plays the weapon when the Animator
        /// is inactive. If no weapon was equipped, a WeaponView already under the container is
        /// adopted. UnequipWeapon later hands that view to the pool like an acquired one.
        /// </summary>
        public void PlayBasicAttackWithFakeProjectile()
        {
            if (_animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.basicAttack));
            }

            if (WeaponView == null)
            {
                WeaponView = WeaponContainer.GetComponentInChildren<WeaponView>();
            }

            if (WeaponView != null)
            {
                WeaponView.PlayBasicAttackWithFakeProjectile();
            }
            
            if (WeaponViewBack == null && WeaponBackContainer != null)
            {
                WeaponViewBack = WeaponBackContainer.GetComponentInChildren<WeaponView>();
            }

            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlayBasicAttackWithFakeProjectile();
            }
        }

        /// <summary>
        /// Same lookup and fallback as PlayBasicAttackWithFakeProjectile, with the special-attack
        /// trigger and weapon call.
        /// </summary>
        public void PlaySpecialAttackWithFakeProjectile()
        {
            if (_animator.isActiveAndEnabled)
            {
                _animator.SetTrigger(TriggerToString(UnitAnimationTriggers.specialAttack));
            }
            
            if (WeaponView == null)
            {
                WeaponView = WeaponContainer.GetComponentInChildren<WeaponView>();
            }

            if (WeaponView != null)
            {
                WeaponView.PlaySpecialAttackWithFakeProjectile();
            }
            
            if (WeaponViewBack == null && WeaponBackContainer != null)
            {
                WeaponViewBack = WeaponBackContainer.GetComponentInChildren<WeaponView>();
            }

            if (WeaponViewBack != null)
            {
                WeaponViewBack.PlaySpecialAttackWithFakeProjectile();
            }
        }

        /// <summary>
        /// A disabled Animator freezes the pose and makes every Play method return early until
        /// Resume.
        /// </summary>
        public void Pause()
        {
            _animator.enabled = false;
        }

        public void Resume()
        {
            _animator.enabled = true;
        }

        void DisableEnemyEyesAnimator()
        {
            if (_enemyEyesAnimator != null)
            {
                _enemyEyesAnimator.enabled = false;
            }
        }

        /// <summary>
        /// Re-enabling first lets the isActiveAndEnabled check pass, though it still fails while
        /// the GameObject is inactive. Pending triggers are cleared so they don't fire after reuse.
        /// Rebind followed by Update(0) snaps to the default state at once. Weapons are unequipped
        /// last, so the fade and color resets also reach the weapon views before they return to the
        /// pool.
        /// </summary>
        public void Reset()
        {
            _animator.enabled = true;
            if (_animator.isActiveAndEnabled)
            {
                
                _animator.ResetTrigger(TriggerToString(UnitAnimationTriggers.gotHit));
                _animator.ResetTrigger(TriggerToString(UnitAnimationTriggers.basicAttack));
                _animator.ResetTrigger(TriggerToString(UnitAnimationTriggers.specialAttack));
                _animator.ResetTrigger(TriggerToString(UnitAnimationTriggers.dead));
                _animator.ResetTrigger(TriggerToString(UnitAnimationTriggers.resurrect));
                
                if (_enemyEyesAnimator != null)
                {
                    _enemyEyesAnimator.enabled = true;
                    _enemyEyesAnimator.ResetTrigger(TriggerToString(UnitAnimationTriggers.gotHit));
                    _enemyEyesAnimator.ResetTrigger(TriggerToString(UnitAnimationTriggers.basicAttack));
                    _enemyEyesAnimator.ResetTrigger(TriggerToString(UnitAnimationTriggers.specialAttack));
                    _enemyEyesAnimator.ResetTrigger(TriggerToString(UnitAnimationTriggers.dead));
                    _enemyEyesAnimator.ResetTrigger(TriggerToString(UnitAnimationTriggers.resurrect));
                }
                
                // Runs while the eyes animator is still set, so its walking bool is cleared too.
                StopWalking();

                // Rebind puts the Animator back in its default state, and Update(0) evaluates it
                // right away without advancing time.
                _animator.Rebind();
                _animator.Update(0);

                if (_enemyEyesAnimator != null)
                {
                    _enemyEyesAnimator.Rebind();
                    _enemyEyesAnimator.Update(0);
                }
            }

            // Runs outside the active check, so the captured pose is restored even when the
            // Animator could not be rebound.
            for (var i = 0; i < _bones.Length; i++)
            {
                var bone = _bones[i];
                bone.transform.localPosition = _bonePositions[i];
                bone.transform.localRotation = _boneRotations[i];
            }

            // Kills tracked tweens, then any tweens targeting the transform itself, before forcing
            // scale and rotation back.
            KillAllTweens();
            transform.DOKill();
            transform.localScale = Vector3.one;
            transform.eulerAngles = Vector3.zero;

            // Zero duration and delay return alpha to 1 and color to white. These new tweens go
            // into _tweens again after the list was cleared.
            DoFade(1, 0, 0);
            DoColor(Color.white, 0, 0);

            // Assumes SortingGroup was found in Awake.
            SortingGroup.sortingOrder = 0;

            ShowNormalHead();
            
            UnequipWeapon();
        }

        public void OnAcquiredPooler()
        {
        }

        /// <summary>
        /// Resets the unit, moves it to layer 0, reparents it to its grandparent, and parks it near
        /// (-10000, -10000, -10000). The offset, insideUnitSphere times 10, lies within 10 units of
        /// that point. transform.parent is dereferenced here, so a returned unit must have a
        /// parent.
        /// </summary>
        public void OnReturnedPooler()
        {
            Reset();
            gameObject.SetLayer(0);
            transform.parent = transform.parent.parent;
            transform.position = new Vector3(-10000, -10000, -10000) + UnityEngine.Random.insideUnitSphere * 10f;
        }

        /// <summary>
        /// value is the target alpha. Sprite renderers have their earlier tweens killed first, so
        /// the new fade replaces them, while sprite mesh tweens are only added. Weapon views fade
        /// themselves, and their tweens are not in _tweens.
        /// </summary>
        public void DoFade(float value, float duration, float delay)
        {
            foreach (var meshInstance in _spriteMeshes)
            {
                _tweens.Add(meshInstance.DOFade(value, duration).SetDelay(delay));
            }

            foreach (var spriteRenderer in _spritesRenderers)
            {
                spriteRenderer.DOKill();
                _tweens.Add(spriteRenderer.DOFade(value, duration).SetDelay(delay));
            }

            if (WeaponView != null)
            {
                WeaponView.DoFade(value, duration, delay);
            }
            
            if (WeaponViewBack != null)
            {
                WeaponViewBack.DoFade(value, duration, delay);
            }
        }

        /// <summary>
        /// Unlike DoFade, this starts no kill first, so new color tweens run alongside any earlier
        /// ones on the same sprites.
        /// </summary>
        public void DoColor(Color color, float duration, float delay)
        {
            foreach (var meshInstance in _spriteMeshes)
            {
                _tweens.Add(meshInstance.DOColor(color, duration).SetDelay(delay));
            }

            foreach (var spriteRenderer in _spritesRenderers)
            {
                _tweens.Add(spriteRenderer.DOColor(color, duration).SetDelay(delay));
            }

            if (WeaponView != null)
            {
                WeaponView.DoColor(color, duration, delay);
            }
            
            if (WeaponViewBack != null)
            {
                WeaponViewBack.DoColor(color, duration, delay);
            }
        }

        /// <summary>
        /// Kill(false) stops each tween without jumping to its end value, so properties keep their
        /// current in-between value until overwritten.
        /// </summary>
        private void KillAllTweens()
        {
            foreach (var tween in _tweens)
            {
                tween.Kill(false);
            }
            _tweens.Clear();
        }

        /// <summary>
        /// Builds the name once per enum value and reuses it. For example,
        /// UnitAnimationTriggers.gotHit maps to "gotHit", which must be the Animator trigger's
        /// name.
        /// </summary>
        private static string TriggerToString(UnitAnimationTriggers trigger)
        {
            if (!TriggerToStringMap.ContainsKey(trigger))
            {
                TriggerToStringMap.Add(trigger, trigger.ToString());
            }
            return TriggerToStringMap[trigger];
        }
        
        /// <summary>
        /// Same lazy cache as TriggerToString, for the Animator bool parameters such as isWalking.
        /// </summary>
        private static string BoolToString(UnitAnimationBools boolField)
        {
            if (!BoolToStringMap.ContainsKey(boolField))
            {
                BoolToStringMap.Add(boolField, boolField.ToString());
            }
            return BoolToStringMap[boolField];
        }

        /// <summary>
        /// ReferenceEquals checks only for a null reference, bypassing UnityEngine.Object's
        /// overloaded null comparison. Only the front weapon aims.
        /// </summary>
        public void AimOnPosition(Vector3 targetPosition, bool isLookingLeft)
        {
            if (ReferenceEquals(WeaponView, null))
            {
                return;
            }
            WeaponView.AimOnPosition(targetPosition, isLookingLeft);
        }
    }
}
