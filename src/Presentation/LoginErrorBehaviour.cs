/*
 * Shows the preloader's error panel in one of two modes. The mode decides what its single button
 * does. No-connection mode sends ReLoginRequestedEvent on the main context's aggregator, which
 * restarts LoginToBackend from the URL fetch. Server-error mode restarts the whole application.
 * The raw error is shown only when the loaded settings preset is not Prod.
 */
namespace DalleMex.Presentation
{
    using CatsApplication;
    using Common;
    using GameSettings;
    using Preloader;
    using TMPro;
    using UnityEngine;

    public class LoginErrorBehaviour : PixelUnityBehavior<PreloaderContext>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;
        public TextMeshProUGUI DebugText;
        public TextMeshProUGUI ButtonText;

        private ButtonAction _buttonAction;
        private Preset _preset;

        private void Awake()
        {
            // Only the preset is kept; it decides whether the debug message line is filled in.
            var config = GameSettingsLoader.Load(Preset.None);
            _preset = config.Preset;
        }

        public void OnRestartButtonClicked()
        {
            var mainContext = Context.CommonApplication.GetContext<MainContext>();
            
            // The action comes from the Show method called last; before either is called it holds
            // the enum default, Relogin.
            switch (_buttonAction)
            {
                case ButtonAction.Relogin:
                    // Triggered on the main context's aggregator, because that is where
                    // LoginToBackend registered its handler. The panel hides itself, since a new
                    // failure will show it again.
                    mainContext.EventAggregator.Trigger(typeof(LoginToBackend.ReLoginRequestedEvent));
                    gameObject.SetActive(false);
                    break;
                
                case ButtonAction.Restart:
                    ApplicationRestart.Restart();
                    break;
            }
        }

        public void ShowNoConnection(string message)
        {
            gameObject.SetActive(true);
            
            // In Prod the debug line is not written, so it keeps whatever text it already had.
            if (_preset != Preset.Prod)
            {
                DebugText.text = "Debug: " + message;
            }
            
            TitleText.text = "No internet connection";
            MessageText.text = "Please check your internet connection.";
            ButtonText.text = "Retry";
            
            _buttonAction = ButtonAction.Relogin;
        }

        public void ShowServerError(string message, string hash)
        {
            gameObject.SetActive(true);
            
            if (_preset != Preset.Prod)
            {
                DebugText.text = "Debug: " + message;
            }
            
            TitleText.text = "Server error [" + hash + "]";
            MessageText.text = "An error occurred. Please restart the app. Meow :(";
            ButtonText.text = "Restart";
            
            _buttonAction = ButtonAction.Restart;
        }

        private enum ButtonAction
        {
            Relogin,
            Restart
        }
    }
}
