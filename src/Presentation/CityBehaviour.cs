/*
 * Drives the city screen: it gathers the child CityLocation components, reacts to clicks and
 * location events, and tweens the scroll content and camera to focus and zoom into a location. An
 * open runs FocusLocation, then OnLocationFocused, ZoomIn and OnZoomInCompleted, which triggers
 * OnLocationZoomInCompletedEvent; the handler of that event asks CoreLoopModel to open the loop,
 * and OnLoopOpenCompleted then hides the city. Closing a loop reactivates the view and zooms the
 * camera back out. _coreLoop carries the focused loop between these steps, and _isHideRequested
 * blocks reactivation until a show request arrives.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation {
    public partial class CityBehaviour : Behaviour {
        #region Inner types

        /// <summary>
        /// Triggered by OpenLocation with the requested loop and optional popup properties.
        /// </summary>
        public struct OnLocationOpenEvent : IEvent {
            public CoreLoop CoreLoop;
            public UnknownPopupProperties Properties;
        }

        /// <summary>
        /// Triggered when the zoom-in tween completes; this class handles it too, and that handler
        /// opens the loop.
        /// </summary>
        public struct OnLocationZoomInCompletedEvent : IEvent {
            public CoreLoop CoreLoop;
        }

        /// <summary>
        /// Handled like a click: focus the location, then zoom in and open.
        /// </summary>
        public struct OnLocationOpenRequestedEvent : IEvent {
            public CoreLoop CoreLoop;
            public UnknownPopupProperties Properties;
        }

        /// <summary>
        /// Handled by opening the loop through CoreLoopModel directly, with no scrolling or camera
        /// movement.
        /// </summary>
        public struct OnLocationOpenWithoutFocusEvent : IEvent {
            public CoreLoop CoreLoop;
            public UnknownPopupProperties Properties;
        }

        public struct OnLocationOpenAfterSceneLoadedEvent : IEvent {
            public CoreLoop CoreLoop;
            public UnknownPopupProperties Properties;
        }

        /// <summary>
        /// Reason is passed to CityLocation.Lock; a loop with no matching location is ignored.
        /// </summary>
        public struct LockLocationEvent : IEvent {
            public CoreLoop CoreLoop;
            public string Reason;
        }

        public struct UnlockLocationEvent : IEvent {
            public CoreLoop CoreLoop;
        }

        public struct LockAllLocationsEvent : IEvent {
            public string Reason;
        }

        /// <summary>
        /// Handled by scrolling to the location without zooming in or opening it.
        /// </summary>
        public struct FocusLocationEvent : IEvent {
            public CoreLoop CoreLoop;
        }

        #endregion

        /// <summary>
        /// Orthographic camera whose size is tweened for zooming; ZoomOut returns it to x=0, y=0
        /// and size _defaultZoom.
        /// </summary>
        public Camera Camera;
        public ScrollRect ScrollView;
        /// <summary>
        /// Its width is doubled while a location opens and restored in OnLoopOpenCompleted.
        /// </summary>
        public RectTransform Content;

        List<CityLocation> _locations;
        CoreLoopModel _coreLoopModel;
        /// <summary>
        /// Captured once in OnGameContextReady, before any widening, and used both to double and to
        /// restore the width.
        /// </summary>
        float _contentDefaultWidth;
        /// <summary>
        /// While true, ActivateView does nothing, even when a loop closes; only a show request
        /// clears it.
        /// </summary>
        bool _isHideRequested;
        /// <summary>
        /// Loop currently focused; OnZoomInCompleted reads it to build its event.
        /// </summary>
        CoreLoop _coreLoop;

        /// <summary>
        /// Durations are in seconds and zoom values are orthographic sizes, so a smaller value is
        /// closer: 5.4 is the resting view and 4.0 the location close-up.
        /// </summary>
        float _locationZoomInTime = 0.2f;
        float _locationZoomOutTime = 0.2f;
        float _zoomIn = 4.0f;
        float _defaultZoom = 5.4f;

        /// <summary>
        /// A deeper and slower zoom for the campaign path: size 2.1 over 1.5 seconds instead of 4.0
        /// over 0.2.
        /// </summary>
        float _onboardingZoomIn = 2.1f;
        float _onboardingZoomInTime = 1.5f;

        #region Public methods

        /// <summary>
        /// _locations is filled only here, so GetLocation and the lock handlers depend on this
        /// having run; locations added later are not picked up.
        /// </summary>
        public override void OnGameContextReady() {
            base.OnGameContextReady();
            _coreLoopModel = PresentationContext.CoreLoopModel;
            _contentDefaultWidth = Content.sizeDelta.x;

            _locations = new List<CityLocation>(GetComponentsInChildren<CityLocation>());

            foreach (var cityLocation in _locations) {
                cityLocation.SignalClicked.Add(OnLocationClicked);
            }
        }

        public override void AfterGameContextReady() {
            base.AfterGameContextReady();
            EventAggregator.Trigger(typeof(ShowHudEvent));
            ShowCityCurrencies();

            // The entry slide starts through DelayedCall after 0.01 seconds rather than in this
            // call.
            DelayedCall.To(PlayEntryAnimation, 0.01f);
        }

        /// <summary>
        /// Records the campaign location as the active loop and moves the camera over it on both
        /// axes in 0.9 seconds; only the X tween chains on to the zoom.
        /// </summary>
        void DelayedStartCampaign() {
            CityLocation campaignLocation = GetLocation(CoreLoop.Campaign);
            _coreLoopModel.ActivatedLoop = campaignLocation.CoreLoop;
            _coreLoop = campaignLocation.CoreLoop;
            Camera.transform.DOMoveX(campaignLocation.transform.position.x, 0.9f)
                .OnComplete(OnOnboardingLocationFocused);
            Camera.transform.DOMoveY(campaignLocation.transform.position.y, 0.9f);
        }

        void OnOnboardingLocationFocused() {
            // Ends in OnZoomInCompleted just like ZoomIn, so this path also triggers
            // OnLocationZoomInCompletedEvent and opens the loop.
            Camera.DOOrthoSize(_onboardingZoomIn, _onboardingZoomInTime)
                .SetDelay(0.1f)
                .OnComplete(OnZoomInCompleted);
        }

        #endregion

        #region Event registering

        protected override void RegisterEvents() {
            base.RegisterEvents();
            EventAggregator.Register<OnLocationZoomInCompletedEvent>(OnLocationZoomInCompletedHandler);
            EventAggregator.Register<OnLocationOpenRequestedEvent>(OnLocationOpenRequested);
            EventAggregator.Register<OnLocationOpenWithoutFocusEvent>(OnLocationOpenWithoutFocus);
            EventAggregator.Register<OnLocationOpenAfterSceneLoadedEvent>(OnLocationOpenAfterSceneLoaded);
            EventAggregator.Register<OnLoopCloseRequestedEvent>(OnLoopCloseRequested);
            EventAggregator.Register<OnLoopOpenCompletedEvent>(OnLoopOpenCompleted);
            EventAggregator.Register<LockLocationEvent>(OnLockLocationRequested);
            EventAggregator.Register<UnlockLocationEvent>(OnUnlockLocationRequested);
            EventAggregator.Register<LockAllLocationsEvent>(OnLockAllLocationsRequested);

            EventAggregator.Register<FocusLocationEvent>(OnFocusLocationRequested);
            EventAggregator.Register<ShowCityRequestedEvent>(OnShowCityRequested);
            EventAggregator.Register<HideCityRequestedEvent>(OnHideCityRequested);
        }

        /// <summary>
        /// Must mirror RegisterEvents one for one so that every handler added there is removed
        /// here.
        /// </summary>
        protected override void UnregisterEvents() {
            base.UnregisterEvents();
            EventAggregator.Unregister<OnLocationZoomInCompletedEvent>(OnLocationZoomInCompletedHandler);
            EventAggregator.Unregister<OnLocationOpenRequestedEvent>(OnLocationOpenRequested);
            EventAggregator.Unregister<OnLocationOpenWithoutFocusEvent>(OnLocationOpenWithoutFocus);
            EventAggregator.Unregister<OnLocationOpenAfterSceneLoadedEvent>(OnLocationOpenAfterSceneLoaded);
            EventAggregator.Unregister<OnLoopCloseRequestedEvent>(OnLoopCloseRequested);
            EventAggregator.Unregister<OnLoopOpenCompletedEvent>(OnLoopOpenCompleted);
            EventAggregator.Unregister<LockLocationEvent>(OnLockLocationRequested);
            EventAggregator.Unregister<UnlockLocationEvent>(OnUnlockLocationRequested);
            EventAggregator.Unregister<LockAllLocationsEvent>(OnLockAllLocationsRequested);
            EventAggregator.Unregister<FocusLocationEvent>(OnFocusLocationRequested);
            EventAggregator.Unregister<ShowCityRequestedEvent>(OnShowCityRequested);
            EventAggregator.Unregister<HideCityRequestedEvent>(OnHideCityRequested);
        }

        void OnShowCityRequested(ShowCityRequestedEvent evt) {
            // The flag is cleared first, otherwise ActivateView would return early.
            _isHideRequested = false;
            ActivateView();
        }

        void OnHideCityRequested(HideCityRequestedEvent evt) {
            _isHideRequested = true;
            DeactivateView();
        }

        void OnFocusLocationRequested(FocusLocationEvent evt) {
            // open is false, so the content scrolls to the location but no zoom or loop opening
            // follows.
            FocusLocation(evt.CoreLoop, false);
        }

        #endregion

        void OnLocationClicked(CoreLoop coreLoop) {
            // Clicks on a location whose loop is None are ignored.
            if (coreLoop == CoreLoop.None) return;
            FocusLocation(coreLoop, true);
        }

        void FocusLocation(CoreLoop coreLoop, bool open) {
            FocusLocation(GetLocation(coreLoop), open);
        }

        void FocusLocation(CityLocation cityLocation, bool open) {
            // Set even when not opening, so a later OnZoomInCompleted reports the last focused
            // loop.
            _coreLoop = cityLocation.CoreLoop;

            // Halts any scroll inertia so it does not move the content while the tween runs.
            ScrollView.StopMovement();

            // Content moves opposite to the location's local X to bring it into view; a location
            // at x=800 puts the content at -800, which SetSpeedBased reaches at 1500 units per
            // second, about 0.53 seconds from x=0.
            var locationX = cityLocation.transform.localPosition.x * -1;
            var tween = Content.transform.DOLocalMoveX(locationX, 1500)
                .SetSpeedBased();
            // When opening, scrolling is unrestricted and the content twice as wide so the tween
            // can pass the normal scroll bounds; elastic movement returns when the tween
            // completes.
            if (open) {
                ScrollView.movementType = ScrollRect.MovementType.Unrestricted;
                Content.sizeDelta = new Vector2(_contentDefaultWidth * 2, Content.sizeDelta.y);
                tween.OnComplete(OnLocationFocused);
            }
        }

        void OnLocationFocused() {
            ScrollView.movementType = ScrollRect.MovementType.Elastic;
            ZoomIn();
        }

        #region Event handlers

        void OnLocationZoomInCompletedHandler(OnLocationZoomInCompletedEvent evt) {
            // The enum name is the loop key passed to OpenLoop.
            Context.CoreLoopModel.OpenLoop(evt.CoreLoop.ToString());
        }

        void OnLocationOpenRequested(OnLocationOpenRequestedEvent evt) {
            FocusLocation(evt.CoreLoop, true);
        }

        void OnLocationOpenWithoutFocus(OnLocationOpenWithoutFocusEvent evt) {
            Context.CoreLoopModel.OpenLoop(evt.CoreLoop.ToString(), evt.Properties);
        }

        void OnLocationOpenAfterSceneLoaded(OnLocationOpenAfterSceneLoadedEvent evt) {
            OpenLocation(evt.CoreLoop, evt.Properties);
        }

        void OpenLocation(CoreLoop coreLoop, UnknownPopupProperties properties = null) {
            // Returns with a warning when OnGameContextReady has not yet set _coreLoopModel.
            if ( _coreLoopModel == null ) {
                Log.Warning("CityBehaviour.OpenLocation _cityModel is null");

                return;
            }

            CityLocation cityLocation = GetLocation(coreLoop);
            if ( cityLocation != null ) {
                // A pending Loop notification for this location's DefId is marked seen through a
                // SeenLocationInputData command.
                var locationNotification = GameContext.NotificationModelReadOnly.GetNotification(NotificationType.Loop, (int)cityLocation.DefId);
                bool hasUnseenNotifications = locationNotification != null;
                if ( hasUnseenNotifications ) {
                    AddCommand(new SeenLocationInputData { LoopId = (int)cityLocation.DefId });
                }
            }

            // The open event is triggered whether or not a matching location was found.
            EventAggregator.Trigger(new OnLocationOpenEvent {CoreLoop = coreLoop, Properties = properties});
        }

        void OnLoopOpenCompleted(OnLoopOpenCompletedEvent evt) {
            // Restores the width doubled in FocusLocation before hiding the city.
            Content.sizeDelta = new Vector2(_contentDefaultWidth, Content.sizeDelta.y);
            DeactivateView();
        }

        void OnLoopCloseRequested(OnLoopCloseRequestedEvent evt) {
            // ZoomOut runs even when ActivateView returned early because a hide was requested.
            ActivateView();
            ZoomOut();
        }

        #endregion

        /// <summary>
        /// Linear search that returns the first location with the given loop, or null when none
        /// matches.
        /// </summary>
        CityLocation GetLocation(CoreLoop coreLoop) {
            foreach (var CityLocation in _locations) {
                if (CityLocation.CoreLoop == coreLoop) {
                    return CityLocation;
                }
            }

            return null;
        }

        void PrepareEntryAnimation() {
            // Duration 0 moves the scroll view straight to y=-600, the start point for the slide
            // in PlayEntryAnimation.
            ScrollView.transform.DOLocalMoveY(-600, 0);
        }

        void PlayEntryAnimation() {
            // Slides the scroll view to y=0 over 2.7 seconds.
            ScrollView.transform.DOLocalMoveY(0, 2.7f)
                .SetEase(Ease.InOutCirc);
        }

        void ActivateView() {
            if (_isHideRequested) {
                return;
            }

            gameObject.SetActive(true);
            EventAggregator.Trigger(typeof(ShowHudEvent));
            ShowCityCurrencies();
        }

        void DeactivateView() {
            EventAggregator.Trigger(typeof(HideHudEvent));
            gameObject.SetActive(false);
        }

        void ZoomIn() {
            Camera.DOOrthoSize(_zoomIn, _locationZoomInTime)
                .SetDelay(0.1f)
                .OnComplete(OnZoomInCompleted);
        }

        void OnZoomInCompleted() {
            EventAggregator.Trigger(new OnLocationZoomInCompletedEvent {CoreLoop = _coreLoop});
        }

        void ZoomOut() {
            // ZoomingOut is false while the zoom-out tweens run and becomes true in
            // OnZoomOutCompleted.
            _coreLoopModel.ZoomingOut = false;
            // The position tweens take 0.2 seconds, while the size tween starts after 0.1 seconds
            // and runs 0.2, so the whole zoom-out lasts 0.3 seconds.
            Camera.transform.DOMoveY(0, _locationZoomOutTime);
            Camera.transform.DOMoveX(0, _locationZoomOutTime);
            Camera.DOOrthoSize(_defaultZoom, _locationZoomOutTime)
                .SetDelay(0.1f)
                .OnComplete(OnZoomOutCompleted);
        }

        void OnZoomOutCompleted() {
            _coreLoopModel.ZoomingOut = true;
            EventAggregator.Trigger(typeof(OnLocationZoomOutCompletedEvent));
        }

        /// <summary>
        /// Opens the currencies panel listing Gem then Gold, anchored upper center, with a 0.2
        /// second RevertDelay.
        /// </summary>
        void ShowCityCurrencies() {
            var currencies = new List<GameCurrency>();
            currencies.Add(GameCurrency.Gem);
            currencies.Add(GameCurrency.Gold);

            Context.PanelModel.OpenPanel(Panel.CurrenciesUI,
                new CurrenciesPanel.CurrenciesPanelProperties {
                    Behaviour = this,
                    Currencies = currencies,
                    ChildAlignment = TextAnchor.UpperCenter,
                    OpenDelay = 0f,
                    RevertDelay = 0.2f
                });
        }

        /// <summary>
        /// Same panel call, but with an empty currency list and no revert delay.
        /// </summary>
        void HideCityCurrencies() {
            var currencies = new List<GameCurrency>();
            
            Context.PanelModel.OpenPanel(Panel.CurrenciesUI,
                new CurrenciesPanel.CurrenciesPanelProperties {
                    Behaviour = this,
                    Currencies = currencies,
                    ChildAlignment = TextAnchor.UpperCenter,
                    OpenDelay = 0f,
                    RevertDelay = 0f
                });
        }

        void OnLockLocationRequested(LockLocationEvent evt) {
            // Loops with no matching location are ignored, as in the unlock handler.
            var cityLocation = GetLocation(evt.CoreLoop);
            if ( cityLocation == null ) {
                return;
            }
            cityLocation.Lock(evt.Reason);
        }

        void OnUnlockLocationRequested(UnlockLocationEvent evt) {
            var cityLocation = GetLocation(evt.CoreLoop);
            if ( cityLocation == null ) {
                return;
            }
            cityLocation.Unlock();
        }

        void OnLockAllLocationsRequested(LockAllLocationsEvent evt) {
            // Every collected location is locked with the same reason.
            foreach ( var cityLocation in _locations ) {
                cityLocation.Lock(evt.Reason);
            }
        }
    }
}
