/*
 * Downloads every definition in a single GET to DefinitionsUrl, then splits the top-level JSON
 * object into one small JSON document per key. Each document is reported through
 * OnDownloadedEvent, followed by OnAllDownloadedEvent. Any response code other than 200 drops the
 * sender and raises the failure event. The owner must call Tick so the RequestSender advances with
 * the frame time.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.GameSettings;
using DalleMex.Libraries.Backend;
using UnityEngine;

namespace DalleMex.Preloader {
    public class BackendDefinitionsDownloader : IDefinitionDownloader, IDisposable {
        public event OnDefinitionDownloadedDelegate OnDownloadedEvent;
        public event OnAllDefinitionsDownloadedDelegate OnAllDownloadedEvent;
        public event OnDefinitionDownloadFailedDelegate OnDefinitionDownloadFailedEvent;

        private RequestSender _requestSender;
        private RequestData _requestMessage;

        private readonly GameSettings.GameSettings _settings;

        public BackendDefinitionsDownloader(GameSettings.GameSettings settings) {
            _settings = settings;
        }

        public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload) {
            var factory = new RequestFactory(coroutineStarter);
            _requestMessage = new RequestData(_settings.DefinitionsUrl) {RequestType = RequestType.GET};
            _requestSender = new RequestSender(factory, 10f, 1);
            _requestSender.SendRequest(_requestMessage, OnRequestRespondedHandler, null);
        }

        private void OnRequestRespondedHandler(object sender, RequestRespondedEventArgs e) {
            // Only 200 counts as success; any other code, including other 2xx codes, takes the
            // failure branch.
            if (e.ResponseCode == 200) {
                string tmpResponseData = e.ResponseData;
                ParseDefinitionsFromString(tmpResponseData);
            } else {
                // After a failure the sender is gone, so Tick and Dispose do nothing until
                // DownloadAll is called again.
                _requestSender.Dispose();
                _requestSender = null;
                _requestMessage = null;
                OnDefinitionDownloadFailedEvent?.Invoke();
            }
        }

        private void ParseDefinitionsFromString(string data) {
            SimpleJSONParser.MaxParseLevel = 2;
            JSONNode mainNode = SimpleJSONParser.Parse(data);
            // Each top-level value is cast to string below, so the parse is expected to return
            // those values as strings.
            Dictionary<string, object> responseData = mainNode.GetData();

            foreach (KeyValuePair<string, object> definition in responseData) {
                // Rewraps one entry as its own object: key "items" with value {"a":1} becomes
                // {"items":{"a":1}}.
                string json = "{\"" + definition.Key + "\":" + (string) definition.Value + "}";
                OnDownloadedEvent?.Invoke(definition.Key, json);
            }

            OnAllDownloadedEvent?.Invoke();
        }

        public void Dispose() {
            _requestSender?.Dispose();
        }

        public void Tick() {
            _requestSender?.Update(Time.deltaTime);
        }
    }
}
