/*
 * Shows one pooled unit animator as a child of a UI object. ShowHero releases the previous unit,
 * acquires one by hero id, and fits its transform, sorting order and head. It then applies the
 * default scale and equips the weapon prefabs. Scales are kept as plain values and applied
 * multiplied by UIScaleFactor, either at once or through a DOTween scale tween.
 */
using UnityEngine;
using DG.Tweening;

using DalleMex.Game;

namespace DalleMex.Presentation {
public class HeroUIContainer : Behaviour {
    /// <summary>
    /// Converts a logical scale to the unit's local scale; for example, SetScale(1.5, 0) gives a
    /// local scale of 150 on each axis.
    /// </summary>
    private const float UIScaleFactor = 100f;

    [HideInInspector]
    public CatsPool CatsPool;
    [HideInInspector]
    public WeaponViewPool WeaponViewPool;

    public float DefaultScale = 1f;

    private UnitAnimator _unitAnimator;
    private float _scale;
    private int _canvasSorting;

    public override void OnGameContextReady() {
        base.OnGameContextReady();

        if(PresentationContext != null) {
            CatsPool = PresentationContext.Pools.CatsPool;
        }

        // One above the parent canvas's sorting order, so the unit draws over that canvas. A
        // Canvas must exist among the parents.
        _canvasSorting = GetComponentInParent<Canvas>().sortingOrder + 1;
    }

    public void ShowHero(IHeroDataReadOnly heroData) {
        string id = heroData.GetDefinition().Id;
        IWeaponDataReadOnly weapon = GameContext.HeroModelReadOnly.GetWeapon(heroData);
        ShowHero(id, weapon.Definition.prefab_main, weapon.Definition.prefab_back);
    }

    public void HideHero() {
        if (_unitAnimator != null) {
            CatsPool.Return(_unitAnimator);
            _unitAnimator = null;
            // GetScale reads 0 while no unit is shown.
            _scale = 0f;
        }
    }

    public void ShowHero(string heroId, string weaponId, string weaponBackId, bool mindcontrolled = false) {
        HideHero();

        _unitAnimator = CatsPool.Acquire(heroId);
        
        if (_unitAnimator != null) {
            _unitAnimator.transform.SetParent(transform);
            _unitAnimator.transform.localRotation = Quaternion.identity;
            _unitAnimator.transform.localPosition = Vector2.zero;
            _unitAnimator.gameObject.SetLayer(gameObject.layer);
            _unitAnimator.SortingGroup.sortingOrder = _canvasSorting;
            _unitAnimator.transform.localScale = Vector3.one * UIScaleFactor;

            if(mindcontrolled){
                _unitAnimator.ShowMindcontrolledHead();
            }
            else{
                _unitAnimator.ShowNormalHead();
            }

            // Overrides the raw UIScaleFactor scale set above with DefaultScale and records it in
            // _scale.
            SetScale(DefaultScale, 0);

            EquipWeapon(weaponId, weaponBackId);

            _unitAnimator.AddRandomOffsetToCurrentAnimation();
        } else {
            Log.Warning("Missing animation: " + heroId);
        }
    }

    public void EquipWeapon(string weaponId, string weaponBackId) {
        if (_unitAnimator != null && !string.IsNullOrEmpty(weaponId)) {
            // The weapon pool is handed to the animator only if it has none yet.
            if(_unitAnimator.WeaponViewPool == null) {
                _unitAnimator.WeaponViewPool = WeaponViewPool;
            }
            _unitAnimator.EquipWeapon(weaponId, weaponBackId);
        }
    }

    public void PlayBasicAttack() {
        if (_unitAnimator != null) {
            _unitAnimator.PlayBasicAttack();
        }
    }

    public UnitAnimator GetUnitAnimator() {
        return _unitAnimator;
    }


    public void SetScale(float value, float duration) {
        if(_unitAnimator != null) {
            // _scale is stored at once, even while a tween is still moving toward it.
            _scale = value;

            if(duration == 0f) {
                _unitAnimator.transform.localScale = Vector3.one * value * UIScaleFactor;
            } else {
                _unitAnimator.transform.DOScale(value * UIScaleFactor, duration);
            }
        }
    }

    public float GetScale() {
        return _scale;
    }
}
}
