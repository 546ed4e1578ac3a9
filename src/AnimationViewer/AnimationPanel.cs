/*
 * Forwards the animation viewer's button actions to the unit animator of the hero slot that
 * SlotSelector currently has selected. Each Play or Stop method looks up the animator again on
 * every call, so switching slots takes effect on the next click. If the selected slot yields no
 * animator, the method returns without doing anything. Remove hides the hero in the selected slot
 * and does not need an animator.
 */
using UnityEngine;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class AnimationPanel : MonoBehaviour
    {
        public SlotSelector SlotSelector;

        // Use this for initialization
        private void Start()
        {
        }

        public void PlayGotHit()
        {
            // The animator is fetched here instead of being cached, so the call targets whichever
            // slot is selected when the button is pressed.
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            // ReferenceEquals checks only for a true null reference and bypasses Unity's
            // overloaded equality.
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlayGotHit();
        }

        public void PlayBasicAttackWithFakeProjectile()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlayBasicAttackWithFakeProjectile();
        }

        public void PlaySpecialAttackWithFakeProjectile()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlaySpecialAttackWithFakeProjectile();
        }

        public void PlayDead()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlayDead();
        }

        public void PlayResurrect()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlayResurrect();
        }

        public void PlayWalking()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.PlayWalking();
        }

        public void StopWalking()
        {
            var animator = SlotSelector.SelectedHeroUiContainer.GetUnitAnimator();
            if(ReferenceEquals(animator, null))
                return;
            
            animator.StopWalking();
        }

        public void Remove()
        {
            // Acts on the container directly, so it works even when the slot shows no animated
            // unit.
            SlotSelector.SelectedHeroUiContainer.HideHero();
        }
    }
}
