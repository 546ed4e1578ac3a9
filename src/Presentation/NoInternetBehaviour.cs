/*
 * Shows a connection problem popup in two states. In Warning, the message animates "Trying to
 * reconnect" with cycling dots and there is no button. In Error, a Restart button is shown.
 * Opening registers the popup for per-frame ticks and deactivating unregisters it. Closing always
 * restarts the application.
 */
using DalleMex.CatsApplication;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class NoInternetBehaviour : PopupBehaviour<NoInternetBehaviour.OpenProperties>, ITickable
    {
        public enum OpenState
        {
            Warning,
            Error
        }
        
        public class OpenProperties : PopupProperties
        {
            public OpenState OpenState;
        }

        public TextMeshProUGUI MessageText;
        public TextMeshProUGUI TitleText;
        public TextButtonElement OkButton;

        private double _lastUpdate;
        /// <summary>
        /// The number of dots to show next, cycling from 0 to 3. It is not reset when the popup is
        /// reopened.
        /// </summary>
        private int _progress;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.NoInternet;
        }

        protected override void OnActivateStarted(OpenProperties properties)
        {
            base.OnActivateStarted(properties);
            if (properties.OpenState == OpenState.Warning)
            {
                TitleText.text = "Connection Lost";
                MessageText.text = "Trying to reconnect";
                OkButton.Hide();
            }
            else
            {
                TitleText.text = "Failed to reconnect";
                MessageText.text = "Please check your internet connection.";
                OkButton.Show();
                OkButton.SetText("Restart");
            }
            // Registered on every open, and removed again in `OnDeactivateStarted`.
            PresentationContext.AddTickableBehaviour(this);
        }
        
        protected override void OnDeactivateStarted()
        {
            base.OnDeactivateStarted();
            PresentationContext.RemoveTickableBehaviour(this);
        }

        public override void OnCloseButtonClicked()
        {
            base.OnCloseButtonClicked();
            // The application restarts whenever the popup closes, in either state.
            ApplicationRestart.Restart();
        }

        public void Tick()
        {
            // Updates at most about once per second of real time, which ignores `Time.timeScale`.
            // Only the Warning state animates.
            if (_openProperties.OpenState == OpenState.Warning && Time.realtimeSinceStartup - _lastUpdate > 1)
            {
                _lastUpdate = Time.realtimeSinceStartup;
                string dots = string.Empty;
                for (int i = 1; i <= _progress; i++)
                {
                    dots += ".";
                }

                // Over four ticks the message ends with no dots, then ".", then "..", then "...",
                // and the cycle then repeats.
                MessageText.text = "Trying to reconnect" + dots;
                _progress++;
                if (_progress > 3)
                {
                    _progress = 0;
                }
            }
        }
    }
}
