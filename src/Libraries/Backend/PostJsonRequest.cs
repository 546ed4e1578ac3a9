/*
 * Sends a JSON body as a raw POST in a coroutine. The body text is encoded as UTF-8, the request's
 * non-null headers plus a JSON content type are set, and the reply text, status code and error are
 * raised to the response handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace DalleMex.Libraries.Backend
{
    public class PostJsonRequest : Request
    {
        public PostJsonRequest(ICoroutineStarter coroutineStarter, string url) : base(coroutineStarter, url)
        {
        }

        public override void Send(RequestData data)
        {
            string dataJson = data.DataJson;
            // A null or empty body is sent as an empty JSON object, "{}", instead of no body.
            if (string.IsNullOrEmpty(dataJson))
            {
                dataJson = "{}";
            }
            // Clearing first keeps headers from an earlier send on this object from carrying over.
            _headers.Clear();

            foreach (KeyValuePair<string, string> header in data.Headers)
            {
                if (header.Value != null)
                {
                    AddHeader(header.Key, header.Value);
                }
            };

            _headers.Add("Content-Type", "application/json");

            _coroutineStarter.StartCoroutine(SendRequest(_url, dataJson, _headers));
        }

        private UnityWebRequest CreateRequestWithRawData(string url, string data, Dictionary<string, string> headers)
        {
            UnityWebRequest request;
            var byteData = new System.Text.UTF8Encoding().GetBytes(data);
            request = new UnityWebRequest(url, "POST");
            request.uploadHandler = new UploadHandlerRaw(byteData);
            // A buffer download handler is attached because a UnityWebRequest built with this
            // constructor has none, and without it the reply text could not be read.
            request.downloadHandler = new DownloadHandlerBuffer();
        
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Value != null)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
        
            return request;
        }
        
        private IEnumerator SendRequest(string url, string data, Dictionary<string, string> headers)
        {
            var request = CreateRequestWithRawData(url, data, headers);
            
            foreach (KeyValuePair<string, string> item in headers)
            {
                if (item.Value != null)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }

            // Once the yield returns the request has finished. The event then fires for every
            // outcome with the body text, status code and error.
            yield return request.SendWebRequest();


        
            string text = request.downloadHandler.text;

            InvokeRequestRespondedEvent(text, request.responseCode, request.error);
        }
    }
}
