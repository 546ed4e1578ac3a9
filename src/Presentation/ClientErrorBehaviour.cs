/*
 * Keeps an error panel hidden and listens to Unity's log. On the first Exception, Error or Assert
 * message, it stops listening and shows a restart prompt. Because it unsubscribes at that point,
 * later errors never change the text. The raw message is shown only when the preset is not Prod.
 */
using DalleMex.CatsApplication;
using DalleMex.GameSettings;
using TMPro;
using DalleMex.Common;
using DalleMex.Preloader;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ClientErrorBehaviour : PixelUnityBehavior<PreloaderContext>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI MessageText;
        public TextMeshProUGUI DebugText;
        public TextMeshProUGUI ButtonText;
        public GameObject Panel;
        
        private Preset _preset;
        
        private void Awake() {
            // Only the preset is taken from the loaded settings; it decides whether debug text is
            // shown.
            var gameSettings = GameSettingsLoader.Load(Preset.None);
            _preset = gameSettings.Preset;
            
            Panel.SetActive(false);
            Application.logMessageReceived += ApplicationOnLogMessageReceived;
        }

        private void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type) {
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert) {
                // Unsubscribing first means the shown text always describes the first error.
                Application.logMessageReceived -= ApplicationOnLogMessageReceived;
                Panel.SetActive(true);
                
                // Strips two leading backticks from longer messages: "``Oops" becomes "Oops",
                // while a message of exactly "``" is left unchanged.
                if (condition is {Length: > 2} && condition.Substring(0, 2) == "``") {
                    condition = condition.Substring(2);
                }

                TitleText.text = @"Client error";
                if (_preset != Preset.Prod) {
                    DebugText.text = "Debug: " + condition;
                }

                MessageText.text = @"An error occurred. Please restart the app. Meow :(";
                ButtonText.text = @"Restart";
            }         
        }

        private void OnDestroy()
        {
            // Covers the case where no error was ever logged, so the handler would otherwise still
            // be attached.
            Application.logMessageReceived -= ApplicationOnLogMessageReceived;
        }

        public void OnRestartButtonClicked()
        {
            ApplicationRestart.Restart();
        }
    }
}
