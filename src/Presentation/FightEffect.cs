/*
 * A pooled, animated effect attached to a unit view. AddToUnitView parents it to the unit, places
 * it by Position, registers for unit deaths, and then plays either a one-shot trigger or a looping
 * bool on its Animator. A one-shot returns to FightEffectsPool after a fixed delay, a loop returns
 * when StopLoopEffect is called, and either returns when its unit dies. The pool's return callback
 * runs Reset, which drops the death listener and clears the animator state.
 */
using System;
using DG.Tweening;
using DalleMex.Game;
using DalleMex.Pooler;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FightEffect : Behaviour, IPoolState
    {
        private const string PlayEffectTrigger = "playEffect";
        private const string PlayEffectLoop = "loopEffect";

        public bool IsLooping = false;
        public PositionType Position = PositionType.Root;

        [HideInInspector]
        public IUnitEffect UnitEffect;
        
        private Animator _animator;
        private bool _isPlayingLoop = false;
        private UnitView _unitView;
        /// <summary>
        /// A play token: a one-shot's delayed callback acts only if this still equals the id it
        /// captured, and ReturnToPool bumps it. For example, a play gets id 3, the unit dies and
        /// the effect is returned, making the id 4. When the timer fires with 3, it does nothing
        /// and so cannot return the reused effect early.
        /// </summary>
        private int _playId;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void AddToUnitView(UnitView unitView)
        {
            _unitView = unitView;
            transform.SetParent(unitView.transform);

            HandlePosition();

            // A local scale of one makes the effect take the unit view's scale.
            transform.localScale = Vector3.one;

            gameObject.SetLayer(unitView.gameObject.layer);

            RemoveOnUnitDeath();
            
            if (IsLooping)
            {
                PlayLoopEffect();
            }
            else
            {
                PlayEffect();
            }
        }
        
        private void HandlePosition()
        {
            switch (Position)
            {
                case PositionType.Root:
                    transform.localPosition = Vector3.zero;   
                    break;
                // HeadTop sets the world position, so the effect starts at the head anchor's
                // current spot.
                case PositionType.HeadTop:
                    transform.position = _unitView.HeadTopTransform.position;   
                    break;
                default:
                    throw new Exception("FightEffect.HandlePosition unhandled PositionType:" + Position);
            }
        }

        private void PlayEffect()
        {
            _animator.SetTrigger(PlayEffectTrigger);
            int playId = ++_playId;
            DelayedCall.To(() => { if (playId == _playId) OnAnimationFinished(); }, Constants.Instance.fight_effect_pool_delay);
        }

        private void PlayLoopEffect()
        {
            _animator.SetBool(PlayEffectLoop, true);
            _isPlayingLoop = true;
        }

        public void StopLoopEffect()
        {
            _animator.SetBool(PlayEffectLoop, false);
            _isPlayingLoop = false;
            ReturnToPool();
        }

        private void RemoveOnUnitDeath()
        {
            EventAggregator.Register<OnUnitDiedEvent>(OnUnitViewUnitDied);
        }

        private void OnUnitViewUnitDied(OnUnitDiedEvent evt)
        {
            if (evt.UnitView == _unitView)
            {
                ReturnToPool();
            }
        }

        public void Reset()
        {
            EventAggregator.Unregister<OnUnitDiedEvent>(OnUnitViewUnitDied);
            _unitView = null;
            if (_isPlayingLoop)
            {
                _animator.SetBool(PlayEffectLoop, false);
            }
            else if(_animator.runtimeAnimatorController != null)
            {
                _animator.ResetTrigger(PlayEffectTrigger);
            }
        }

        public void OnAcquiredPooler()
        {
        }

        public void OnReturnedPooler()
        {
            Reset();
        }

        public void OnAnimationFinished()
        {
            ReturnToPool();
        }

        private void ReturnToPool()
        {
            _playId++;
            // Moves the effect about 10000 units out on each axis, plus a random point within 10
            // units, before handing it back.
            transform.position = new Vector3(-10000, -10000, -10000) + UnityEngine.Random.insideUnitSphere * 10;
            PresentationContext.Pools.FightEffectsPool.Return(this);
        }

        public enum PositionType
        {
            Root = 0, //this way is as defined with prefabs
            HeadTop = 1
        }
    }
}
