/*
 * Adds a tap-twice confirmation to a Unity Button. AddConfirm moves the button's existing click
 * listeners aside and routes clicks to OnClicked instead. The first click arms a timed window and
 * registers the component for ticking. Tick counts that window down, shows a flying hint text
 * after a shorter delay, and disarms when the window runs out. A second click inside the window
 * disarms and invokes the saved listeners, and RemoveConfirm puts them back on the button.
 */
using DalleMex.Game;
using DalleMex.CatsApplication;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation{

    [RequireComponent(typeof(Button))]
    public class ButtonConfirm : Behaviour, ITickable
    {

        private string _confirmText;
        private bool _wasFirstClick = false;
        private Button.ButtonClickedEvent _buttonClickedEvent;
        private float _waitSeconds;
        private float _showTextInSeconds;

        override public void OnGameContextReady()
        {
            base.OnGameContextReady();
        }

        protected override void Localize()
        {
            base.Localize();
            // This overwrites any text set earlier, so SetConfirmText or an AddConfirm argument
            // only keeps its effect if it comes after this call.
            _confirmText = "Tap again to confirm.";
        }

        public void SetConfirmText(string text)
        {
            _confirmText = text;
        }

        public void FitParentSize()
        {
            var rt = transform as RectTransform;
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);
            rt.offsetMin = rt.offsetMax = new Vector2(0, 0);	       
        }

        /// <summary>
        /// Only an armed button is registered as tickable, so the flag keeps removal from running
        /// for a button that was never added.
        /// </summary>
        void ResetState()
        {
            if(_wasFirstClick)
            {
                _wasFirstClick = false;
                PresentationContext.RemoveTickableBehaviour(this);
            }
        }      

        public void AddConfirm(string confirmText = null)
        {
            var button = GetComponent<Button>();
            // A second call returns here. Otherwise the saved event would be replaced by this
            // component's own event and the original listeners would be lost. The confirmText
            // argument of such a call is ignored.
            if (_buttonClickedEvent != null)
            {
                return;
            }
            _buttonClickedEvent = button.onClick;
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(OnClicked);
            if (!string.IsNullOrEmpty(confirmText))
            {
                _confirmText = confirmText;
            }
        }

        public void RemoveConfirm()
        {
            if (_buttonClickedEvent != null)
            {
                var button = GetComponent<Button>();
                button.onClick = _buttonClickedEvent;
            }
            ResetState();
        }

        public void OnClicked()
        {
            if(!_wasFirstClick)
            {
                _wasFirstClick = true;
                // Example: with a text delay of 0.5 and a confirm window of 2 seconds, the hint
                // appears half a second after the first tap, and a second tap up to 2 seconds
                // later runs the original listeners.
                _showTextInSeconds = Constants.Instance.double_tap_text_delay;
                _waitSeconds = Constants.Instance.double_tap_confirm_duration;
                PresentationContext.AddTickableBehaviour(this);
            }
            else if(_wasFirstClick)
            {
                // Disarms first so the next click starts a new confirmation rather than firing the
                // listeners again.
                ResetState();
                _buttonClickedEvent.Invoke();
                _showTextInSeconds = 0f;
            }
        }

        public void Dispose()
        {
            ResetState();
        }

        public void Tick()
        {
            if(_wasFirstClick)
            {
                _waitSeconds -= Time.deltaTime;
                if(_waitSeconds <= 0)
                {
                    ResetState();
                }

                // The hint fires once, on the frame the countdown crosses zero, and only if there
                // is text to show.
                if (_showTextInSeconds > 0f)
                {
                    _showTextInSeconds -= Time.deltaTime;
                    if (_showTextInSeconds <= 0.0f && !string.IsNullOrEmpty(_confirmText))
                    {
                        var pos = GetViewportPosition();
                        Context.FlyingUITexts.ShowFlyingText("FlyingUIText", _confirmText, pos);
                    }
                }
            }
        }
    }
}
