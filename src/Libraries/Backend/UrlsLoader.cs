/*
 * Fetches the backend's named URL list with one GET that carries client extras as a JSON header.
 * It stores the names and URLs in a dictionary and raises UrlsObtained with that dictionary.
 * GetUrl looks names up there, and Update must be called each tick for the request to progress.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalleMex.Libraries.Backend
{
    public class UrlsLoader
    {
        public float REFRESH_SECONDS = 10f;
        public int NUMBER_OF_RETRY = 3;

        public event EventHandler<UrlsObtainedEventArgs> UrlsObtained;
        
        private RequestSender _requestSender;

        private readonly IRequestFactory _requestFactory;
        private readonly IJsonParser _jsonParser;
        private readonly Dictionary<string, string> _urlsDictionary;
        

        public UrlsLoader(IRequestFactory requestFactory, IJsonParser jsonParser)
        {
            _requestFactory = requestFactory;
            _jsonParser = jsonParser;
            _urlsDictionary = new Dictionary<string, string>();
        }

        public void Update(float deltaTime)
        {
            _requestSender?.Update(deltaTime);
        }
        
        public void GetUrls(string apiUrl, StoreType store, string clientVersion, string clientIdentifier = null)
        {
            // Earlier results are cleared at once, so GetUrl returns empty strings until the new
            // response arrives.
            _urlsDictionary.Clear();
            RequestData requestData = new RequestData(apiUrl);
            requestData.RequestType = RequestType.GET;
            ExtrasData extras = new ExtrasData
            {
                Store = store.ToString(),
                ClientVersion = clientVersion,
                ClientIdentifier = clientIdentifier
            };
            requestData.AddHeader("x-client-information", _jsonParser.SerializeObject(extras));
            _requestSender = new RequestSender(_requestFactory, REFRESH_SECONDS, NUMBER_OF_RETRY);
            _requestSender.SendRequest(requestData, OnRequestRespondedHandler);
        }

        public string GetUrl(Urls url)
        {
            // The enum member's name is the lookup key.
            string urlName = url.ToString();
            return GetUrl(urlName);
        }
        
        public string GetUrl(string url)
        {
            if (_urlsDictionary.ContainsKey(url))
            {
                return _urlsDictionary[url];
            }

            // A missing name yields an empty string, not null or an exception.
            return string.Empty;
        }

        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e)
        {
            bool success = false;
            // Starts with the transport error text, so a non-200 response reports that text with
            // Success false and local UTC time.
            ErrorData error = new ErrorData();
            error.Message = e.Error;
            DateTime backendTime = DateTime.UtcNow;
            if (e.ResponseCode == 200)
            {
                try
                {
                    UrlsResponseData response = _jsonParser.DeserializeObject<UrlsResponseData>(e.ResponseData);
                    backendTime = response.Time;
                    if (response != null && response.Data.Urls != null)
                    {
                       foreach (UrlData data in response.Data.Urls)
                       {
                           // Dictionary.Add throws on a duplicate name. The catch below then
                           // reports a parse error, while the names added before it stay in the
                           // dictionary.
                           _urlsDictionary.Add(data.Name, data.Url);
                       }
                    }
                    success = response.Success;
                    // On a parsed 200 body, success and error come from the server's own fields.
                    error = response.Error;
                }
                catch (Exception exception) {
                    // The parse-error message carries the raw response body.
                    error.Message = "Get URLS - Parse error: " + e.ResponseData;
                }
            }
            
            // The event hands out the loader's own dictionary, so a later GetUrls call clears what
            // subscribers hold.
            UrlsObtained?.Invoke(this, new UrlsObtainedEventArgs { Urls = _urlsDictionary, Success = success, Error = error, BackendTime = backendTime});
        }
        
        public void Dispose()
        {
            _requestSender?.Dispose();
            if (UrlsObtained != null)
            {
                foreach (EventHandler<UrlsObtainedEventArgs> e in UrlsObtained.GetInvocationList())
                {
                    UrlsObtained -= e;
                }
            }
        }
    }

    public class UrlsObtainedEventArgs : EventArgs
    {
        public bool Success;
        public ErrorData Error;
        public Dictionary<string, string> Urls;
        public DateTime BackendTime;
    }
}
