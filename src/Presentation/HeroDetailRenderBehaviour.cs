/*
 * Places one pooled unit animator under a container so that a dedicated camera can render it into
 * a chosen render texture. Each ShowHero overload returns the current animator to the pool,
 * acquires a new one by animation or hero id, aligns it and resets it. It then equips a weapon
 * taken either from the hero's equipment or from a default weapon definition. A missing animation
 * is logged and leaves nothing shown.
 */
using System.Collections.Generic;
using UnityEngine;

using DalleMex.Game;

namespace DalleMex.Presentation {
public class HeroDetailRenderBehaviour : Behaviour {
    public Transform Container;
    public Camera Camera;
    
    public List<RenderTexture> TargetTextures;

    private UnitAnimator _currentUnitAnimator;
    
    private void Awake() {
        _currentUnitAnimator = null;    
    }

    public void ShowHero(IHeroDataReadOnly heroData) {
        if (_currentUnitAnimator != null) {
            PresentationContext.Pools.CatsPool.Return(_currentUnitAnimator);
        }
        
        _currentUnitAnimator = PresentationContext.Pools.CatsPool.Acquire(heroData.GetAnimation());

        if (_currentUnitAnimator != null) {
            // Moving the unit to the container's layer lets the render camera see it. The offset
            // puts the animator's Pivot at the container origin: a pivot at (0, 0.5, 0) gives a
            // position of (0, -0.5, 0).
            _currentUnitAnimator.transform.SetParent(Container, false);
            _currentUnitAnimator.gameObject.SetLayer(Container.gameObject.layer);
            _currentUnitAnimator.transform.localPosition = Vector3.zero;
            _currentUnitAnimator.transform.localPosition = Vector3.zero - _currentUnitAnimator.Pivot.localPosition;

            _currentUnitAnimator.Reset();

            IWeaponDataReadOnly weapon = GameContext.HeroModelReadOnly.GetWeapon(heroData);
            _currentUnitAnimator.EquipWeapon(weapon);
        } else {
            Log.Warning("Missing animation: " + heroData.GetAnimation());
        }
    }

    public void ShowHero(string heroId, string weaponId) {
        if(_currentUnitAnimator != null) {
            PresentationContext.Pools.CatsPool.Return(_currentUnitAnimator);
        }

        _currentUnitAnimator = PresentationContext.Pools.CatsPool.Acquire(heroId);
        if(_currentUnitAnimator != null) {
            _currentUnitAnimator.transform.SetParent(Container, false);
            _currentUnitAnimator.gameObject.SetLayer(Container.gameObject.layer);
            _currentUnitAnimator.transform.localPosition = Vector3.zero;
            _currentUnitAnimator.transform.localPosition = Vector3.zero - _currentUnitAnimator.Pivot.localPosition;

            _currentUnitAnimator.Reset();

            // A null or empty weapon id shows the unit without equipping a weapon.
            if(!string.IsNullOrEmpty(weaponId)) {
                IWeaponDataReadOnly weapon = GameContext.WeaponModelReadOnly.GetDefaultWeapon(weaponId);
                _currentUnitAnimator.EquipWeapon(weapon);
            }
        }
        else {
            Log.Warning("Missing animation: " + heroId);
        }
    }
    
    public void PlayBasicAttack() {
        if (_currentUnitAnimator != null) {
            _currentUnitAnimator.PlayBasicAttack();
        }
    }

    public void SetRenderTextureIndex(int index) {
        // index must be within the range of TargetTextures, or the list indexer throws.
        Camera.targetTexture = TargetTextures[index];
    }
}
}
