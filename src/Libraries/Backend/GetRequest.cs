/*
 * Sends a GET in a coroutine. The request's non-null headers are copied into the shared header
 * table and set on a Unity web request, and once it finishes the body text, status code and error
 * are raised to the response handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace DalleMex.Libraries.Backend
{
    public class GetRequest : Request
    {
        public GetRequest(ICoroutineStarter coroutineStarter, string url) : base(coroutineStarter, url)
        {
        }

        public override void Send(RequestData data)
        {
            // Clearing first keeps headers from an earlier send on this object from carrying over.
            _headers.Clear();

            foreach (KeyValuePair<string, string> header in data.Headers)
            {
                if (header.Value != null)
                {
                    AddHeader(header.Key, header.Value);
                }
            };

            _coroutineStarter.StartCoroutine(SendRequest(_url, _headers));
        }

        private IEnumerator SendRequest(string uri, Dictionary<string, string> headers)
        {
            UnityWebRequest request = UnityWebRequest.Get(uri);

            foreach (KeyValuePair<string, string> item in headers)
            {
                if (item.Value != null)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }

            yield return request.SendWebRequest();

            string text = request.downloadHandler.text;

            // The event fires for every outcome, so handlers must check the code and error
            // themselves.
            InvokeRequestRespondedEvent(text, request.responseCode, request.error);
        }
    }
}
