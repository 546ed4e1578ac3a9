/*
 * The visual side of a freeze. AddToUnit pauses the unit view's animator, and RemoveFromUnit
 * resumes it and clears the stored view; neither touches an animator when the view or its animator
 * is null.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FreezeUnitEffect : IUnitEffect
    {
        private UnitView _unitView;

        public void AddToUnit(UnitView unitView)
        {
            _unitView = unitView;
            if (_unitView != null && _unitView.UnitAnimator != null)
            {
                _unitView.UnitAnimator.Pause();
            }
        }

        public void RemoveFromUnit()
        {
            if (_unitView != null && _unitView.UnitAnimator != null)
            {
                _unitView.UnitAnimator.Resume();
                _unitView = null;
            }
        }
    }
}
