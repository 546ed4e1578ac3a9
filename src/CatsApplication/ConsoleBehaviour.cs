/*
 * Shows Unity log output in an on-screen text panel that the device console event toggles. Init
 * must be called with the event aggregator; it hooks the log callback and starts with the panel
 * hidden. Text is kept to the last MAX_CHARS characters. OnDestroy removes both subscriptions.
 */
namespace DalleMex.CatsApplication
{
    using DalleMex.Common;
    using System;
    using TMPro;
    using UnityEngine;

    public class ConsoleBehaviour : MonoBehaviour
    {
        private const bool CONSOLE_ON = true;
        private const int MAX_CHARS = 2500;

        private EventAggregator _eventAggregator;
        private bool _consoleEnabled = false;

        public TextMeshProUGUI ConsoleText;
        public GameObject ConsolePanel;

        public void Init(EventAggregator EventAggregator)
        {
            _eventAggregator = EventAggregator;

            Application.logMessageReceived += LogMessagesHandler;
            Log.Debug("Console installed");

            _eventAggregator.Register<DeviceConsole.OpenRequestedEvent>(OnOpenRequested);
            ConsoleText.gameObject.SetActive(_consoleEnabled);
            ConsolePanel.gameObject.SetActive(_consoleEnabled);
        }

        private void OnOpenRequested(DeviceConsole.OpenRequestedEvent evt)
        {
            // Each request flips visibility, so a second request hides the panel again.
            _consoleEnabled = !_consoleEnabled;
            ConsoleText.gameObject.SetActive(_consoleEnabled);
            ConsolePanel.gameObject.SetActive(_consoleEnabled);
        }

        private void LogMessagesHandler(string condition, string stackTrace, LogType type)
        {
            // A message of MAX_CHARS characters or more is dropped entirely rather than cut.
            if (condition.Length < MAX_CHARS)
            {
                // The += already writes to the text; the trimmed result then overwrites it.
                // Example: 2400 chars plus a newline and a 200-char message gives 2601, trimmed to
                // the last 2500.
                string result = ConsoleText.text += "\n" + condition;
                if (result.Length > MAX_CHARS)
                {
                    result = result.Substring(result.Length - MAX_CHARS, MAX_CHARS);
                }

                ConsoleText.text = result;
            }
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= LogMessagesHandler;
            _eventAggregator?.Unregister<DeviceConsole.OpenRequestedEvent>(OnOpenRequested);
        }
    }
}
