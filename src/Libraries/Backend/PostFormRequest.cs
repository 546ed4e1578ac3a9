/*
 * Sends a form-encoded POST in a coroutine. The request's non-null headers are copied into the
 * shared header table, each form field is added to a Unity form, and the reply text, status code
 * and error are raised to the response handlers.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.Libraries.Backend;
using UnityEngine.Networking;

namespace DalleMex.Libraries.Backend
{
    public class PostFormRequest : Request
    {
        public PostFormRequest(ICoroutineStarter coroutineStarter, string url) : base(coroutineStarter, url)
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

            _coroutineStarter.StartCoroutine(SendRequest(_url, _headers, data.FormData));
        }

        private UnityWebRequest CreateRequestWithFormData(string url, Dictionary<string, string> formData)
        {
            var form = new UnityEngine.WWWForm();
            foreach (KeyValuePair<string, string> field in formData)
            {
                form.AddField(field.Key, field.Value);
            }
            
            // UnityWebRequest.Post builds the form body from the fields and attaches a buffer
            // download handler, so the reply text can be read after the send.
            return UnityWebRequest.Post(url, form);
        }
        
        private IEnumerator SendRequest(string url, Dictionary<string, string> headers, Dictionary<string, string> formData)
        {
            var request = CreateRequestWithFormData(url, formData);
            
            foreach (KeyValuePair<string, string> item in headers)
            {
                if (item.Value != null)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }

            // The response event fires whatever the outcome, with the body text, status code and
            // error string; it is up to the handlers to judge success.
            yield return request.SendWebRequest();

            string text = request.downloadHandler.text;

            InvokeRequestRespondedEvent(text, request.responseCode, request.error);
        }
    }
}
