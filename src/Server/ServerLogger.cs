/*
 * Logs each message to the Unity log. When a screen text is attached, it also appends the message
 * there on its own line.
 */
using UnityEngine;

namespace DalleMex.Server
{
    public class ServerLogger
    {
        public ServerLogger()
        {
            
        }

        public void AddScreenText(TMPro.TextMeshProUGUI text)
        {
            _onScreenText = text;
        }

        public void Log(string text)
        {
            Debug.Log(text);
            if (_onScreenText != null)
            {
                // The on-screen text grows with every message.
                _onScreenText.text += text;
                _onScreenText.text += System.Environment.NewLine;
            }
        }

        private TMPro.TextMeshProUGUI _onScreenText;
    }
}
