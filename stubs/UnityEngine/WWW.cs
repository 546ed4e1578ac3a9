// Stand-in for the Unity engine's WWW and WWWForm, over the same HTTP client as UnityWebRequest.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Escapes form fields into name=value pairs joined by &amp; and wraps a GET or POST
    /// UnityWebRequest; unlike the engine's WWWForm, this one has no headers property.
    /// </summary>
    public class WWWForm
    {
        private readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0)
            {
                _body.Append('&');
            }
            _body.Append(System.Uri.EscapeDataString(fieldName)).Append('=').Append(System.Uri.EscapeDataString(value ?? string.Empty));
        }

        public byte[] data => Encoding.UTF8.GetBytes(_body.ToString());
    }

    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly UnityWebRequest _request;
        private readonly UnityWebRequestAsyncOperation _operation;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _operation = _request.SendWebRequest();
        }

        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>())
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _request = new UnityWebRequest(url, "POST")
            {
                uploadHandler = new UploadHandlerRaw(postData),
                downloadHandler = new DownloadHandlerBuffer()
            };
            foreach (KeyValuePair<string, string> header in headers)
            {
                _request.SetRequestHeader(header.Key, header.Value);
            }
            _operation = _request.SendWebRequest();
        }

        public string url => _request.url;

        public bool isDone => _operation.isDone;

        public override bool keepWaiting => !isDone;

        public string text => isDone ? _request.downloadHandler.text : string.Empty;

        public string error => isDone ? _request.error : null;

        public void Dispose()
        {
            _request.Dispose();
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
