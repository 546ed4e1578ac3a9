/*
 * Runs a HUD strip of currency slots that belongs to whichever Behaviour last drew it. Opening the
 * panel draws its properties after their OpenDelay. When ownership moves to a new Behaviour, the
 * previous owner's layout is pushed onto a history list: its shown currencies, alignment, delays,
 * width and x position. An OnRevertCurrenciesEvent from the current owner pops the newest entry
 * and redraws it, or hides the strip when history is empty. If a Behaviour already waiting in
 * history asks to draw again, only its saved entry is rewritten. Showing the city HUD wipes the
 * history.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DG.Tweening;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class CurrenciesPanel : PanelBehaviour<CurrenciesPanel.CurrenciesPanelProperties>
    {
        public RectTransform CurrenciesContainer;
        public CurrencyBehaviour[] BehaviourCurrencies;
        public HorizontalLayoutGroup Group;

        /// <summary>
        /// Stack of superseded layouts. The last element is the one a revert restores.
        /// </summary>
        private List<CurrenciesPanelProperties> _history;
        private Vector3 _hiddenPosition;
        private Vector3 _defaultPosition;
        /// <summary>
        /// Container width captured at startup, used whenever a properties Width is 0 or less.
        /// </summary>
        private float _defaultWidth;
        /// <summary>
        /// _openDelay and _revertDelay are the delays of the last drawn properties. They are copied
        /// into the history entry when another owner takes over.
        /// </summary>
        private float _openDelay;
        private float _revertDelay;
        /// <summary>
        /// Owner of the strip currently on screen. It becomes null when a revert finds the history
        /// empty.
        /// </summary>
        private Behaviour _currentBehaviour;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            
            PanelId = Panel.CurrenciesUI;
            _history = new List<CurrenciesPanelProperties>();
            _defaultWidth = CurrenciesContainer.sizeDelta.x;

            _defaultPosition = CurrenciesContainer.anchoredPosition3D;
            // Start point of the slide-in animation: the resting position raised by 2 on y.
            _hiddenPosition = _defaultPosition + new Vector3(0, 2, 0);
            
            // Container and every slot stay hidden until the first DrawCurrencies.
            CurrenciesContainer.gameObject.SetActive(false);
            
            foreach (CurrencyBehaviour curr in BehaviourCurrencies)
            {
                curr.gameObject.SetActive(false);
            }
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            
            EventAggregator.Register<OnRevertCurrenciesEvent>(OnRevertRequested);
            EventAggregator.Register<CityBehaviour.ShowHudEvent>(OnCityShow);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            
            EventAggregator.Unregister<OnRevertCurrenciesEvent>(OnRevertRequested);
            EventAggregator.Unregister<CityBehaviour.ShowHudEvent>(OnCityShow);
        }

        private void RecordCurrencies()
        {
            // Nothing is recorded while there is no owner, so the first owner leaves no history
            // entry.
            if (_currentBehaviour != null)
            {
                CurrenciesPanelProperties properties = new CurrenciesPanelProperties();
                foreach (CurrencyBehaviour curr in BehaviourCurrencies)
                {
                    // Only active slots with non-empty data are saved. Their order is kept, so a
                    // later redraw fills the slots in the same order.
                    if (curr.gameObject.activeSelf && !curr.IsEmpty())
                    {
                        properties.Currencies.Add(curr.Id);
                    }
                }

                properties.ChildAlignment = Group.childAlignment;
                properties.OpenDelay = _openDelay;
                properties.RevertDelay = _revertDelay;
                properties.Behaviour = _currentBehaviour;
                // The int casts truncate. For example, a width of 312.7 is stored as 312. A stored
                // x of 0 or less later means "use the default position".
                properties.Width = (int) CurrenciesContainer.sizeDelta.x;
                properties.PositionX = (int) CurrenciesContainer.anchoredPosition.x;
                _history.Add(properties);
            }
        }

        protected override void ActivateView(CurrenciesPanelProperties properties)
        {
            base.ActivateView(properties);
            
            // Drawing waits for OpenDelay and uses _openProperties. Passing isFromRevert false
            // means a change of owner records the previous layout.
            DelayedCall.To(() =>
            {
                DrawCurrencies(_openProperties, false);
            }, _openProperties.OpenDelay);
        }

        private void OnRevertRequested(OnRevertCurrenciesEvent evt)
        {
            // Revert requests from any Behaviour other than the current owner are ignored.
            if (IsSameAsCurrent(evt.Behaviour))
            {
                if (_history.Count == 0)
                {
                    _currentBehaviour = null;
                    HideCurrencies();
                }
                else
                {
                    // Pops the newest entry and hides the container, which DrawCurrencies
                    // reactivates when it draws. If an older entry has the same owner,
                    // DrawCurrencies only updates that entry and the container stays inactive.
                    int i = _history.Count - 1;
                    CurrenciesPanelProperties properties = _history[i];
                    _history.RemoveAt(i);

                    Debug.Log("Reverting from " + evt.Behaviour.gameObject.name + " to " + properties.Behaviour.gameObject.name);
                    CurrenciesContainer.gameObject.SetActive(false);
                    DrawCurrencies(properties, true);
                }
            }
        }


        private void DrawCurrencies(CurrenciesPanelProperties properties, bool isFromRevert)
        {
            // A requester that already has a history entry is waiting to be restored. Its saved
            // layout is replaced, and the current owner keeps the screen.
            CurrenciesPanelProperties record = GetRecord(properties.Behaviour);
            if (record != null)
            {
                record.Currencies.Clear();
                foreach (GameCurrency curr in properties.Currencies)
                {
                    record.Currencies.Add(curr);
                }

                record.ChildAlignment = properties.ChildAlignment;
                record.OpenDelay = properties.OpenDelay;
                record.RevertDelay = properties.RevertDelay;
                record.Width = properties.Width;
                record.PositionX = properties.PositionX;
            }
            else
            {
                CurrenciesContainer.gameObject.SetActive(true);

                Vector3 hiddenPosition = _hiddenPosition;
                Vector3 defaultPosition = _defaultPosition;
                // Only a positive x overrides the startup position; y and z always come from the
                // positions captured at startup.
                if (properties.PositionX > 0)
                {
                    hiddenPosition = new Vector3(properties.PositionX, _hiddenPosition.y, _hiddenPosition.z);
                    defaultPosition = new Vector3(properties.PositionX, _defaultPosition.y, _defaultPosition.z);
                }

                // Recording and the slide-in run only when ownership changes; a redraw for the
                // same owner updates the slots in place. Revert draws skip recording, so the
                // popped entry is not pushed back.
                if (!IsSameAsCurrent(properties.Behaviour))
                {
                    if (!isFromRevert)
                    {
                        RecordCurrencies();
                    }
                    
                    _currentBehaviour = properties.Behaviour;
                    CurrenciesContainer.anchoredPosition3D = hiddenPosition;
                    // Jumps to the hidden position, then moves to rest over 0.1s after a 0.2s
                    // delay.
                    CurrenciesContainer.DOAnchorPos(defaultPosition, 0.1f).SetDelay(0.2f);
                }
                
                // Every slot is turned off first, so slots left over from a longer earlier list do
                // not stay visible.
                foreach (CurrencyBehaviour curr in BehaviourCurrencies)
                {
                    curr.gameObject.SetActive(false);
                }

                if (properties.Currencies != null)
                {
                    int i = 0;
                    // Slots are filled in list order and the loop stops once every slot is used.
                    // For example, 5 ids with 3 slots shows only the first three.
                    foreach (GameCurrency id in properties.Currencies)
                    {
                        if (i < BehaviourCurrencies.Length)
                        {
                            CurrencyBehaviour cur = BehaviourCurrencies[i];
                            cur.gameObject.SetActive(true);
                            CurrencyData data = GameContext.CurrencyModelReadOnly.GetCurrencyData(id);
                            cur.SetCurrencyData(data);
                            i++;
                            
                            if (i == BehaviourCurrencies.Length)
                            {
                                break;
                            }
                        }
                    }
                }

                _openDelay = properties.OpenDelay;
                _revertDelay = properties.RevertDelay;
                Group.childAlignment = properties.ChildAlignment;
                
                // A Width of 0 or less falls back to the width captured at startup.
                if (properties.Width > 0)
                {
                    CurrenciesContainer.sizeDelta = new Vector2(properties.Width, CurrenciesContainer.sizeDelta.y);
                }
                else
                {
                    CurrenciesContainer.sizeDelta = new Vector2(_defaultWidth, CurrenciesContainer.sizeDelta.y);
                }
            }
        }


        private CurrenciesPanelProperties GetRecord(Behaviour behaviour)
        {
            foreach (CurrenciesPanelProperties prop in _history)
            {
                // Returns the first entry whose owner matches, or null when none does.
                if (prop.Behaviour == behaviour)
                {
                    return prop;
                }
            }

            return null;
        }


        private bool IsSameAsCurrent(Behaviour behaviour)
        {
            return _currentBehaviour == behaviour;
        }


        private void HideCurrencies()
        {
            CurrenciesContainer.gameObject.SetActive(false);
        }


        private void OnCityShow(CityBehaviour.ShowHudEvent evt)
        {
            _history.Clear();
        }


        public class CurrenciesPanelProperties : PanelProperties
        {
            /// <summary>
            /// Created empty by the constructor. RecordCurrencies and DrawCurrencies fill it in
            /// slot order.
            /// </summary>
            public List<GameCurrency> Currencies;
            public int Width;
            public int PositionX;
            public Behaviour Behaviour;
            public TextAnchor ChildAlignment;
            public float OpenDelay;
            public float RevertDelay;


            public CurrenciesPanelProperties()
            {
                Currencies = new List<GameCurrency>();
            }
        }


        public struct OnRevertCurrenciesEvent : IEvent
        {
            public Behaviour Behaviour;
        }
    }
}
