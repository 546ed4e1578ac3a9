/*
 * Loads game definitions into a DefinitionStorage as one preloading step polled by Loaders. The
 * constructor picks a single downloader from the settings, and Init must supply the coroutine
 * starter and storage before Load runs. Load subscribes to the downloader, whose per-sheet text
 * goes into the storage. The all-done event parses the storage and clears IsWorking, while failure
 * events restart the whole download a bounded number of times.
 */
using UnityEngine;
using DalleMex.CatsApplication;
using DalleMex.GameSettings;

namespace DalleMex.Preloader {
    public class DefinitionsLoader : ILoader {
        bool _isWorking = false;

        DefinitionStorage _definitionStorage;
        ICoroutineStarter _coroutineStarter;
        readonly IDefinitionDownloader _definitionsDownloader;

        public string[] DefinitionsToDownload;

        readonly GameSettings.GameSettings _settings;

        /// <summary>
        /// Counts the retries made since the last Load, which sets it back to zero.
        /// </summary>
        int _attempt;

        public DefinitionsLoader(GameSettings.GameSettings settings)
        {
            _settings = settings;

            // Flags are checked in the order OnlineGame, FileDefinitions, OnlineDefinitions,
            // OfflineDefinitions, and the first one set wins. With none set the downloader stays
            // null, which RegisterEvents, UnregisterEvents and Tick allow for.
            if (settings.OnlineGame)
            {
                _definitionsDownloader = new BackendDefinitionsDownloader(settings);
                return;
            }
            if (_settings.FileDefinitions)
            {
                _definitionsDownloader = new FileDefinitionsLoader();
                return;
            }
            if (settings.OnlineDefinitions)
            {
                _definitionsDownloader = new GoogleDefinitionDownloader(settings);
                return;
            }
            if (settings.OfflineDefinitions)
            {
                _definitionsDownloader = new OfflineDefinitionDownloader();
                return;
            }
        }

        public void Init(ICoroutineStarter coroutineStarter, DefinitionStorage definitionStorage)
        {
            _coroutineStarter = coroutineStarter;
            _definitionStorage = definitionStorage;
        }

        /// <summary>
        /// Loaders polls this value, and it turns false only in OnAllDownloaded.
        /// </summary>
        public bool IsWorking() => _isWorking;

        void RegisterEvents()
        {
            if (_definitionsDownloader != null)
            {
                _definitionsDownloader.OnDownloadedEvent += OnDownloaded;
                _definitionsDownloader.OnAllDownloadedEvent += OnAllDownloaded;
                _definitionsDownloader.OnDefinitionDownloadFailedEvent += OnDefinitionDownloadFailed;
            }
        }

        public void Load()
        {
            Log.Debug("PreLoading: start load definitions");
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.LoadDefinitions);
            _isWorking = true;
            _attempt = 0;
            // Subscribing comes before DownloadAll because FileDefinitionsLoader, or any
            // downloader given an empty list, raises its events during the call itself.
            RegisterEvents();
            _definitionsDownloader.DownloadAll(_coroutineStarter, DefinitionsToDownload);
        }

        void OnDefinitionDownloadFailed()
        {
            // Unsubscribing here and subscribing again before a retry keeps each handler attached
            // once, so a retry's events are not handled twice.
            UnregisterEvents();

            // Load sets _attempt to 0, so failures seen at 0, 1 and 2 each restart every sheet,
            // and a fourth failure only logs, leaving the handlers detached and IsWorking true.
            // Each failure event counts, so two sheets failing in one round use two attempts.
            if (_attempt < 3)
            {
                _attempt ++;
                
                Log.Warning($"Download definitions failed. Retrying [{_attempt}]...");
                
                RegisterEvents();
                _definitionsDownloader.DownloadAll(_coroutineStarter, DefinitionsToDownload);
            }
            else
            {
                Log.Error("Download definitions failed!");
            }
        }

        void OnAllDownloaded()
        {
            // Parsing runs once all sheets are in storage and before IsWorking goes false, so the
            // next loader group starts only after parsing.
            _definitionStorage.Parse();

            UnregisterEvents();

            _isWorking = false;

            LoadTimeTracker.StopCounting(LoadStep.LoadDefinitions);
            Log.Debug("PreLoading: definitions loaded");
        }

        void OnDownloaded(string sheetId, string data)
        {
            _definitionStorage.LoadFromJson(sheetId, data);
        }

        void UnregisterEvents()
        {
            if (_definitionsDownloader != null)
            {
                _definitionsDownloader.OnDownloadedEvent -= OnDownloaded;
                _definitionsDownloader.OnAllDownloadedEvent -= OnAllDownloaded;
                _definitionsDownloader.OnDefinitionDownloadFailedEvent -= OnDefinitionDownloadFailed;
            }
        }

        public void Dispose()
        {
            _definitionsDownloader.Dispose();
            
            UnregisterEvents();

            _coroutineStarter = null;
        }

        public void Tick() => _definitionsDownloader?.Tick();
    }
}
