/*
 * A scroll-list entry for one tower stage. It shows power and caption, a chest image for the stage
 * state and a pooled cat animation of the enemy's first hero, and it raises TowerButtonClicked
 * with the stage data when clicked. OnReturnToPool must run before the button goes back to its
 * pool so the animation is released too.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class TowerButton : Behaviour
    {
        public enum State
        {
            Locked,
            Unlocked,
            Beaten,
            Claimed
        }

        public struct TowerButtonClicked : IEvent
        {
            public TowerStageData TowerStageData;
        }

        [HideInInspector]
        public int Id;
        
        public Transform LeaderContainer;
        public Image ChestLocked;
        public Image ChestOpen;
        public Image ChestClaimed;
        public TextMeshProUGUI PowerText;
        public TextMeshProUGUI StageText;
        public TextMeshProUGUI DebugText;

        private UnitAnimator _unitAnimator;

        private TowerStageData _towerStageData;

        public void OnClicked()
        {
            // Before SetData runs, the event carries null stage data.
            EventAggregator.Trigger(new TowerButtonClicked {TowerStageData = _towerStageData});
        }

        public void SetData(TowerStageData data)
        {
            _towerStageData = data;
            PowerText.text = data.Power;
            StageText.text = data.Caption;
            // The data must be stored first, because SetState writes the state back into it.
            SetState(data.State);

            // The enemy squad needs at least one hero; that hero's animation id picks the cat
            // model.
            string heroDefId = data.Enemy.HeroDatas[0].GetAnimation();
            // Any animator from an earlier SetData is returned first, so a reused button never
            // keeps two cats.
            OnReturnToPool();
            _unitAnimator = PresentationContext.Pools.CatsPool.Acquire(heroDefId);
            
            if (_unitAnimator != null)
            {
                _unitAnimator.transform.SetParent(LeaderContainer);
                // The local transform is reset so the cat sits at the container origin, and its
                // layer is set to match the button.
                _unitAnimator.transform.localRotation = Quaternion.identity;
                _unitAnimator.transform.localPosition = Vector2.zero;
                _unitAnimator.transform.localScale = Vector3.one;
                _unitAnimator.gameObject.SetLayer(gameObject.layer);

                string weaponDefId = DefinitionsModel.HeroDefModel.GetDefinition(heroDefId).weapon_id;
                IWeaponDataReadOnly weaponData = PresentationContext.GameContext.WeaponModelReadOnly.GetDefaultWeapon(weaponDefId);
                // The cat is shown without a weapon when there is no default weapon data for the
                // hero definition's weapon id.
                if (weaponData != null)
                {
                    _unitAnimator.EquipWeapon(weaponData);
                }
                
                _unitAnimator.gameObject.SetActive(true);
            }
            else
            {
                Log.Warning("TowerButton.SetData is missing cat animation for: " + heroDefId);
            }
        }

        private void SetState(State state)
        {
            // TowerStageData is a class, so this updates the object shared with whoever supplied
            // it.
            _towerStageData.State = state;
            DebugText.text = state.ToString();
            ChestOpen.gameObject.SetActive(false);
            ChestLocked.gameObject.SetActive(false);
            ChestClaimed.gameObject.SetActive(false);
            // All chests are hidden first so exactly one is visible; Locked and Unlocked both show
            // the locked chest, and any other value throws.
            switch (state)
            {
                case State.Locked:
                    ChestLocked.gameObject.SetActive(true);
                    break;
                case State.Unlocked:
                    ChestLocked.gameObject.SetActive(true);
                    break;
                case State.Beaten:
                    ChestOpen.gameObject.SetActive(true);
                    break;
                case State.Claimed:
                    ChestClaimed.gameObject.SetActive(true);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("state", state, null);
            }
        }

        public void OnReturnToPool()
        {
            if (_unitAnimator != null)
            {
                _unitAnimator.transform.SetParent(null);
                _unitAnimator.gameObject.SetActive(false);
                PresentationContext.Pools.CatsPool.Return(_unitAnimator);
                // Clearing the reference makes a second call a no-op.
                _unitAnimator = null;
            }
        }
    }
}
