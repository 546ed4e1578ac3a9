/*
 * Turns the first error or exception logged into a full-screen report. Awake hides the overlay's
 * input and keeps the canvas and raycaster in static fields. The log handler writes the message, a
 * stack trace and the context's method log into the text, shows the overlay, and copies the text
 * to the clipboard. It then stops listening, freezes time and removes every tickable model.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DalleMex.Common;

namespace DalleMex.Presentation
{
    public class FullScreenErrorConsole : PixelUnityBehavior<PresentationContext>
    {
        private TextMeshProUGUI _log;

        private static Canvas Canvas;
        private static GraphicRaycaster Raycaster;

        [SerializeField]
        private Canvas _canvas;

        private GraphicRaycaster _raycaster;
        
        private void Awake()
        {
            _log = GetComponentInChildren<TextMeshProUGUI>();
            _raycaster = GetComponent<GraphicRaycaster>();
            // The raycaster starts off, so the hidden overlay does not catch input before an
            // error.
            _raycaster.enabled = false;
            Canvas = _canvas;
            Raycaster = _raycaster;
        }

        private void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Exception && type != LogType.Error)
            {
                return;
            }

            if (Canvas == null)
            {
                return;
            }
            
            var stacktraceString = $"{Environment.NewLine}<b>{condition}</b>{Environment.NewLine}";
            
            // A trace that is empty or under 10 characters is replaced by the current stack, which
            // includes the handler's own frames.
            if (string.IsNullOrEmpty(stackTrace) || string.IsNullOrWhiteSpace(stackTrace) || stackTrace.Length < 10)
            {
                stacktraceString += "Missing stacktrace, getting one manually:" + Environment.NewLine;

                var s = new System.Diagnostics.StackTrace();
                stackTrace = s.ToString();
            }
            
            stacktraceString += stackTrace;
            
            var methodLog = Context.GetMethodLog();
            _log.text = "** Text copied to clipboard ** " + Environment.NewLine + Environment.NewLine 
                + stacktraceString + Environment.NewLine + Environment.NewLine
                + methodLog;
            
            Canvas.enabled = true;
            Raycaster.enabled = true;

            UniClipboard.SetText(_log.text);

            // Unsubscribing after the first error keeps later errors from replacing the text that
            // was copied.
            Application.logMessageReceived -= ApplicationOnLogMessageReceived;
            Time.timeScale = 0;

            // Failures while removing tickables are swallowed, so the report still stays on
            // screen.
            try
            {
                Context.MainContext.ModelsContainer.RemoveAllTickables();
            }
            catch
            {
                //ignored
            }
        }
    }
}
