/*
 * Holds the current element and stars filters chosen through two filter elements, and tells
 * subscribers when they change. The change is not sent at once: the button handlers and
 * ResetFilter only set a flag, and Update raises FilterAppliedEvent on the next frame. Several
 * changes in one frame therefore produce a single event.
 */
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class HeroesFiltersBehaviour : Behaviour
    {
        public delegate void FilterAppliedDelegate();

        public TextMeshProUGUI FilteredCountText;

        #region Filter Elements
        public FilterElement ElementFilterElement;
        public FilterElement StarsFilterElement;

        #endregion

        /// <summary>
        /// 0 means no stars filter; otherwise it holds the Stars value of the chosen button.
        /// </summary>
        private int _starsFilterType;
        private ElementType _filterType;

        #region Parent

        private PopupBehaviour<PopupProperties> _parent;

        #endregion
        private bool _valueChanged;


        public event FilterAppliedDelegate FilterAppliedEvent;

        #region Properties

        public ElementType FilterType => _filterType; 

        public int StarsFilterType => _starsFilterType;

        #endregion

        #region Behaviour

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            ResetFilter();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            ElementFilterElement.OnFilterEvent += OnFilterByElement;
            StarsFilterElement.OnFilterEvent += OnFilterByStars;
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            ElementFilterElement.OnFilterEvent -= OnFilterByElement;
            StarsFilterElement.OnFilterEvent -= OnFilterByStars;
        }

        #endregion

        #region Filters
        /// <summary>
        /// Resets both elements and values, then flags a change, so subscribers hear of it on the
        /// next Update.
        /// </summary>
        public void ResetFilter()
        {
            ElementFilterElement.ResetFilter();
            StarsFilterElement.ResetFilter();
            _starsFilterType = 0;
            _filterType = ElementType.None;
            ApplySelectedFilters();
        }

        #endregion

        #region Events

        private void OnFilterByStars(FilterButtonElement filterButtonElement, bool isOn)
        {
            // Switching a button off clears the filter, and switching one on takes its Stars
            // value.
            if(!isOn)
            {
                _starsFilterType = 0;
            }
            else
            {
                _starsFilterType = (filterButtonElement as StarsFilterButtonBehaviour).Stars;
            }
            ApplySelectedFilters();
        }

        private void OnFilterByElement(FilterButtonElement filterButtonElement, bool isOn)
        {
            if (!isOn)
            {
                _filterType = ElementType.None;
            }
            else
            {
                // Switching a button on takes its element, and switching it off falls back to
                // None, which passes every element.
                _filterType = (filterButtonElement as ElementFilterButtonBehaviour).ElementType;
            }
            ApplySelectedFilters();
        }

        #endregion

        private void ApplySelectedFilters()
        {
            _valueChanged = true;
        }
        public void DrawFilteredAmount(int cnt)
        {
            FilteredCountText.text = cnt.ToString();
        }

        private void Update()
        {
            if (_valueChanged)
            {
                // The flag is cleared before the event is raised, so a handler that changes the
                // filters again schedules a fresh event.
                _valueChanged = false;
                if (FilterAppliedEvent != null)
                {
                    FilterAppliedEvent();
                }
            }
        }
    }
}
