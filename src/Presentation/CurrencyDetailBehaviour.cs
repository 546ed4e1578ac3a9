/*
 * Detail popup for a single currency, showing its title, description, icon, formatted amount and a
 * Use button. Opening stores the currency, and any currency-changed event for that same currency
 * redraws it. Use leads to the currency's use_prelink. It first closes all popups and the active
 * loop, then listens for loop-close, popup-close and city zoom-out events. Each of those calls
 * TryGoToLink, which schedules GoToLink only when nothing is open and the core loop reports
 * ZoomingOut. GoToLink parses prelink_properties, opens the link as a loop or otherwise as a
 * popup, and then drops the three handlers.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using Shared.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class CurrencyDetailBehaviour : PopupBehaviour<CurrencyDetailBehaviour.OpenProperties>
    {
        public class OpenProperties : PopupProperties
        {
            public CurrencyData CurrencyData;
            public bool ReadOnly;
            /// <summary>
            /// A value above zero replaces the camera depth for this opening only; zero or less
            /// falls back to the depth captured at startup.
            /// </summary>
            public float OverrideCameraDepth;
        }

        private CurrencyData _currencyData;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public CurrencyIcon CurrencyIcon;
        public TextMeshProUGUI AmountText;
        public Button UseButton;
        public Canvas Canvas;
        public Camera Camera;

        /// <summary>
        /// Camera depth read once when the game context is ready, restored whenever an opening
        /// gives no override.
        /// </summary>
        private float _cameraDepth;
        private bool _readOnly;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            PopupId = Popup.CurrencyDetail;
            // Captured here, before any opening, so an override from one opening does not carry
            // into the next.
            _cameraDepth = Camera.depth;
        }

        #region ContextHandler

        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            EventAggregatorGame.Register<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged, HandlerPriority.NORMAL, false);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            EventAggregatorGame.Unregister<CurrencyModel.OnCurrencyChangedEvent>(OnCurrencyChanged);
            // OnUseClicked adds this handler with Register rather than RegisterOnce, so removing
            // it here also covers teardown before GoToLink has run.
            EventAggregator.Unregister<OnPopupCloseCompletedEvent>(OnPopupHideCompleted);
        }

        #endregion ContextHandler

        private void OnCurrencyChanged(CurrencyModel.OnCurrencyChangedEvent evt)
        {
            // Only changes to the currency on display trigger a redraw; events for other
            // currencies are ignored.
            if (evt.CurrencyData.Equals(_currencyData))
            {
                Draw();
            }
        }

        #region PopupBehaviour

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);

            // The currency bar is hidden before the empty check, so even an empty currency opening
            // hides it.
            ShowNoCurrencies();

            _currencyData = properties.CurrencyData;
            // With empty data the texts, icon and button keep whatever the previous opening set.
            if (_currencyData.IsEmpty())
            {
                return;
            }

            // Example: override 50 gives depth 50; override 0 or -1 gives the stored startup
            // depth.
            Camera.depth = properties.OverrideCameraDepth > 0 ? properties.OverrideCameraDepth : _cameraDepth;

            TitleText.text = _currencyData.Def.name;
            DescriptionText.text = _currencyData.Def.description;

            CurrencyIcon.SetCurrencyData(_currencyData, PopupId);

            // Kept in a field so later redraws triggered by currency events keep the button hidden
            // in read-only mode.
            _readOnly = properties.ReadOnly;

            // Draw runs right after and sets the button again, also hiding it when the link target
            // is already open.
            if (properties.ReadOnly)
            {
                UseButton.gameObject.SetActive(false);
            }
            else
            {
                UseButton.gameObject.SetActive(true);
            }

            Draw();
        }

        #endregion PopupBehaviour

        private void Draw()
        {
            string preLink = _currencyData.Def.use_prelink;

            // The button is hidden in read-only mode, or when use_prelink names a loop or popup
            // that is already active, which matches the early return in OnUseClicked.
            if (_readOnly || PresentationContext.CoreLoopModel.IsLoopActive(preLink) || PresentationContext.PopupModel.IsPopupActive(preLink))
            {
                UseButton.gameObject.SetActive(false);
            }
            else
            {
                UseButton.gameObject.SetActive(true);
            }

            AmountText.text = Utils.NumberFormatter.ToFormattedAmountString(_currencyData.GetAmount());
        }

        public void OnUseClicked()
        {
            string preLink = _currencyData.Def.use_prelink;
            // Same condition as in Draw, checked again at click time in case state changed since
            // the last redraw.
            if (PresentationContext.CoreLoopModel.IsLoopActive(preLink) || PresentationContext.PopupModel.IsPopupActive(preLink))
            {
                return;
            }

            // The handlers registered below react to the close and zoom-out events that follow;
            // each only retries TryGoToLink, which proceeds once every condition holds.
            PresentationContext.PopupModel.CloseAllPopups();
            PresentationContext.CoreLoopModel.CloseActiveLoop();

            //to use in case of city is zooming out with next link
            EventAggregator.RegisterOnce<CityBehaviour.OnLocationZoomOutCompletedEvent>(OnLocationZoomOutCompleted, HandlerPriority.NORMAL);
            EventAggregator.RegisterOnce<OnLoopCloseCompletedEvent>(OnLoopHideCompleted, HandlerPriority.NORMAL);
            // Register rather than RegisterOnce keeps this handler across repeated popup-close
            // events until GoToLink or UnregisterEvents removes it.
            EventAggregator.Register<OnPopupCloseCompletedEvent>(OnPopupHideCompleted, HandlerPriority.NORMAL);
        }

        private void OnLoopHideCompleted(OnLoopCloseCompletedEvent evt)
        {
            TryGoToLink();
        }

        private void OnPopupHideCompleted(OnPopupCloseCompletedEvent evt)
        {
            TryGoToLink();
        }

        private void OnLocationZoomOutCompleted(CityBehaviour.OnLocationZoomOutCompletedEvent evt)
        {
            TryGoToLink();
        }

        /// <summary>
        /// Opens the link only when no popup or loop is left open and the city is zoomed out.
        /// </summary>
        private void TryGoToLink()
        {
            if (PresentationContext.PopupModel.IsSomePopupActive())
            {
                return;
            }

            if (PresentationContext.CoreLoopModel.IsSomeLoopActive())
            {
                return;
            }

            // If ZoomingOut is false nothing is scheduled, and the link waits for a later event to
            // try again.
            if (!PresentationContext.CoreLoopModel.ZoomingOut)
            {
                return;
            }

            // Several events can pass these checks, so GoToLink checks again after the 0.1 delay.
            DelayedCall.To(GoToLink, 0.1f);
        }

        private void GoToLink()
        {
            // Rechecked because a popup or loop may have opened during the delay.
            if (PresentationContext.PopupModel.IsSomePopupActive()) return;
            if (PresentationContext.CoreLoopModel.IsSomeLoopActive()) return;

            string preLink = _currencyData.Def.use_prelink;

            // Starts with an empty list so links without prelink_properties still pass a non-null
            // property list.
            UnknownPopupProperties properties = new UnknownPopupProperties { Properties = new System.Collections.Generic.List<UnknownPopupProperty>() };
            if (!string.IsNullOrEmpty(_currencyData.Def.prelink_properties))
            {
                // Format is comma-separated name:value pairs, for example "tab:Gold,x:1" gives
                // Name "tab" Value "Gold" and Name "x" Value "1". Each pair needs a colon, since
                // element [1] is read.
                string[] splitTearProperties = _currencyData.Def.prelink_properties.Split(',');
                foreach (string tearProperty in splitTearProperties)
                {
                    string[] splitTearItem = tearProperty.Split(':');
                    properties.Properties.Add(new UnknownPopupProperty { Name = splitTearItem[0], Value = splitTearItem[1] });
                }
            }

            //open as loop
            if (!PresentationContext.CoreLoopModel.OpenLoop(preLink, properties))
            {
                //open as popup
                PresentationContext.PopupModel.OpenPopupWithUnknownProperties(preLink.ToEnum<Popup>(), properties);
            }

            //unregister these events!
            EventAggregator.Unregister<OnPopupCloseCompletedEvent>(OnPopupHideCompleted);
            EventAggregator.Unregister<CityBehaviour.OnLocationZoomOutCompletedEvent>(OnLocationZoomOutCompleted);
            EventAggregator.Unregister<OnLoopCloseCompletedEvent>(OnLoopHideCompleted);
        }
    }
}
