/*
 * Loads definitions from the SQLite downloader into a DefinitionStorage as a Loaders step. Load
 * subscribes to the downloader and starts one Run per name in DefinitionsToDownload. Each
 * downloaded event has the storage read that table through the downloader and removes the name
 * from the list. When the list is empty, the storage is parsed and IsWorking turns false.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.GameSettings;
using DalleMex.Libraries.Backend;
using UnityEngine;

namespace DalleMex.Preloader
{
	public class SQLiteDefinitionsLoader : ILoader
	{
	    bool _isWorking = false;

	    DefinitionStorage _definitionStorage;
	    ICoroutineStarter _coroutineStarter;
	    readonly SQLiteDefinitionDownloader _definitionsDownloader;

		/// <summary>
		/// The list is consumed during loading: names are removed as they arrive, so it is empty
		/// once loading finishes.
		/// </summary>
		public List<string> DefinitionsToDownload;

		RequestSender _requestSender;

		public SQLiteDefinitionsLoader (GameSettings.GameSettings settings)
		{
			_definitionsDownloader = new SQLiteDefinitionDownloader();
		}

		public void Init(ICoroutineStarter coroutineStarter, DefinitionStorage definitionStorage)
	    {
	        _coroutineStarter = coroutineStarter;
	        _definitionStorage = definitionStorage;
	    }

	    public bool IsWorking() => _isWorking;

	    public void Load()
	    {
	        Log.Debug("PreLoading: start load definitions");
	        _isWorking = true;

			_definitionsDownloader.OnDownloadedEvent += OnDownloaded;
	        _definitionsDownloader.OnAllDownloadedEvent += OnAllDownloaded;
	        _definitionsDownloader.OnDefinitionDownloadFailedEvent += OnDefinitionDownloadFailed;
			
			for (int i = 0; i < DefinitionsToDownload.Count; i++)
			{
	        	_coroutineStarter.StartCoroutine(_definitionsDownloader.Run(DefinitionsToDownload[i]));
			}

	        if (DefinitionsToDownload.Count == 0)
	        {
	            OnAllDownloaded();
	            Log.Warning("No definitions to download...");
	        }
	    }

	    void OnDefinitionDownloadFailed()
	    {
	        UnregisterEvents();
	        DispatchDefinitionDownloadFailed();
	        // Load runs again on the same list, so only names not yet removed are started again,
	        // and there is no attempt limit.
	        Load();
	    }

	    private void DispatchDefinitionDownloadFailed()
	    {
	        Log.Debug("Definitions loading failed...");
	    }

	    void OnAllDownloaded()
	    {
	        _definitionStorage.Parse();

	        _definitionsDownloader.OnDownloadedEvent -= OnDownloaded;
	        _definitionsDownloader.OnAllDownloadedEvent -= OnAllDownloaded;

	        _isWorking = false;

	        Log.Debug("PreLoading: definitions loaded");
	    }

	    void OnDownloaded(string sheetId, string data)
	    {
	        _definitionStorage.LoadFromSqlite(sheetId, _definitionsDownloader);
			
			// With ["A", "B"], A's event leaves ["B"], and B's event leaves an empty list, which
			// triggers the parse.
			if (DefinitionsToDownload.Contains(sheetId))
			{
				DefinitionsToDownload.Remove(sheetId);
			}
			
			if (DefinitionsToDownload.Count == 0)
			{
				OnAllDownloaded();
			}
	    }

	    void UnregisterEvents()
	    {
	        _definitionsDownloader.OnDownloadedEvent -= OnDownloaded;
	        _definitionsDownloader.OnAllDownloadedEvent -= OnAllDownloaded;
	        _definitionsDownloader.OnDefinitionDownloadFailedEvent -= OnDefinitionDownloadFailed;
	    }

	    public void Dispose()
	    {
	        _requestSender?.Dispose();
	        UnregisterEvents();
	    }

	    /// <summary>
	    /// _requestSender is only reached through ?., so Tick and Dispose skip it while it is null.
	    /// </summary>
	    public void Tick() => _requestSender?.Update(Time.deltaTime);
	}
}
