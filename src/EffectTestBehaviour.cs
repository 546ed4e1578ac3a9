/*
 * Plays the same animation on every UnitView under UnitsContainer at the same time. Each
 * On...Clicked handler loops over the list collected once at Start, so units added later are not
 * affected.
 */
using System.Collections.Generic;
using DalleMex.Presentation;
using UnityEngine;
// ReSharper disable once CheckNamespace

public class EffectTestBehaviour : MonoBehaviour
{
    public GameObject UnitsContainer;
    
    private List<UnitView> _units;

    private void Start()
    {
        // By default GetComponentsInChildren skips inactive objects and also includes a UnitView
        // on UnitsContainer itself.
        _units = new List<UnitView>(UnitsContainer.GetComponentsInChildren<UnitView>());
    }

    public void OnWalkClicked()
    {
        foreach (UnitView unitView in _units)
        {
            // Walking continues until OnIdleClicked calls StopWalking on the same units.
            unitView.UnitAnimator.PlayWalking();
        }
    }
    
    public void OnIdleClicked()
    {
        foreach (UnitView unitView in _units)
        {
            unitView.UnitAnimator.StopWalking();
        }
    }
    
    public void OnGotHitClicked()
    {
        foreach (UnitView unitView in _units)
        {
            unitView.UnitAnimator.PlayGotHit();
        }
    }
    
    public void OnBasicClicked()
    {
        foreach (UnitView unitView in _units)
        {
            unitView.UnitAnimator.PlayBasicAttack();
        }
    }
    
    public void OnSpecialClicked()
    {
        foreach (UnitView unitView in _units)
        {
            unitView.UnitAnimator.PlaySpecialAttack();
        }
    }
}
