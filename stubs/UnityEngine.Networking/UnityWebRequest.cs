// Stand-in for the Unity engine's UnityWebRequest family, over HttpClient: real HTTP, and file://
// addresses read from the disk. A coroutine that yields the send operation resumes once the answer
// is in, before the game clock moves on.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests give up after 30 seconds and end as network errors; the engine's
        /// UnityWebRequest has no timeout unless one is set.
        /// </summary>
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST")
            {
                uploadHandler = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" },
                downloadHandler = new DownloadHandlerBuffer()
            };
        }

        public void SetRequestHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            _operation = new UnityWebRequestAsyncOperation(this, SendAsync());
            return _operation;
        }

        private async Task SendAsync()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            string contentType = null;
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                contentType = uploadHandler.contentType;
            }
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = header.Value;
                }
                else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (message.Content != null && contentType != null)
            {
                message.Content.Headers.Remove("Content-Type");
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            try
            {
                if (url.StartsWith("file://"))
                {
                    // The engine reads file:// addresses from the disk.
                    downloadHandler?.Receive(System.IO.File.ReadAllBytes(Uri.UnescapeDataString(url.Substring("file://".Length))));
                    responseCode = 200;
                    return;
                }
                using (HttpResponseMessage response = await Client.SendAsync(message).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    downloadHandler?.Receive(body);
                    if (!response.IsSuccessStatusCode)
                    {
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException?.Message ?? e.Message;
            }
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task _task;
        private readonly int _sentInFrame = Time.frameCount;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task task)
        {
            webRequest = request;
            _task = task;
        }

        public UnityWebRequest webRequest { get; }

        /// <summary>
        /// Not done in the frame it was sent, as in the engine; the first look after that waits
        /// for the answer, so the request ends within one frame.
        /// </summary>
        public override bool isDone
        {
            get
            {
                if (!base.isDone)
                {
                    if (Time.frameCount == _sentInFrame)
                    {
                        return false;
                    }
                    // This blocks the calling thread until the answer is in; the engine's request
                    // never blocks and just reports false until it is done.
                    _task.Wait();
                    Complete();
                }
                return true;
            }
        }
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; } = new byte[0];

        public string text => System.Text.Encoding.UTF8.GetString(data);

        internal void Receive(byte[] body)
        {
            data = body;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return AssetBundle.FromBytes(www.downloadHandler.data, www.url);
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle() };
        }

        /// <summary>
        /// The crc is not checked here; the engine fails the download when a nonzero crc does not
        /// match the bundle's.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            Caching.Remember(System.IO.Path.GetFileName(uri), hash);
            return GetAssetBundle(uri);
        }
    }
}
