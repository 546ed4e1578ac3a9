/*
 * Loads definition sheets from TextAsset resources bundled with the build and reports them through
 * the downloader events. DownloadAll starts one Run coroutine per sheet. Each Run marks its sheet
 * pending, requests the asset asynchronously and waits frame by frame. It then either reports a
 * failure, or marks the sheet done and passes the asset text to OnDownloadedEvent. The all-done
 * event fires once every sheet in _downloadFinished is done, or at once when DownloadAll gets an
 * empty list.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;
using System.Diagnostics;

public class OfflineDefinitionDownloader : IDefinitionDownloader
{

	/// <summary>
	/// Holds one entry per sheet started by Run, which turns true once its text has been handed on.
	/// </summary>
	Dictionary<string, bool> _downloadFinished = new Dictionary<string, bool>();

	public OfflineDefinitionDownloader()
	{
	}

	public event OnDefinitionDownloadFailedDelegate OnDefinitionDownloadFailedEvent;
	public event OnDefinitionDownloadedDelegate OnDownloadedEvent;
	public event OnAllDefinitionsDownloadedDelegate OnAllDownloadedEvent;

	public IEnumerator Run(string sheetToDownload)
	{
		if (!_downloadFinished.ContainsKey(sheetToDownload))
        {
            _downloadFinished.Add(sheetToDownload, false);
        }
        else
        {
            _downloadFinished[sheetToDownload] = false;
        }

        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Reset();
        stopwatch.Start();

        // Resource paths carry no extension: sheet "Items" is looked up as "Definitions/Items"
        // under a Resources folder.
        string path = "Definitions/" + sheetToDownload;
        ResourceRequest www = Resources.LoadAsync<TextAsset>(path);

        // There is no time limit here; the loop waits for as long as the request is pending.
        while (!www.isDone)
        {
            yield return null;
        }

        // A missing asset is reported as a failure and the coroutine ends, so the sheet stays pending.
        if (www.asset == null || (www.asset as TextAsset) == null)
        {
           	UpdateStatus(sheetToDownload, "Failed to download definition for: " + sheetToDownload);
           	yield break;
        }

        UpdateStatus(sheetToDownload);

        stopwatch.Stop();

        _downloadFinished[sheetToDownload] = true;

        if (OnDownloadedEvent != null)
        {
            OnDownloadedEvent.Invoke(sheetToDownload, (www.asset as TextAsset).text);
        }

        UpdateStatus(string.Empty);

        // A failed sheet keeps its false entry, so after any failure this check stays false until
        // that sheet runs again and succeeds.
        var allDownloaded = true;
        foreach (var finished in _downloadFinished.Values)
        {
            if (!finished)
            {
                allDownloaded = false;
                break;
            }
        }

        if (allDownloaded && OnAllDownloadedEvent != null)
        {
            OnAllDownloadedEvent.Invoke();
        }
	}

	void UpdateStatus(string sheetId, string errorStatus = null)
    {
        if (errorStatus != null)
        {
            Log.Error(errorStatus);
            if (OnDefinitionDownloadFailedEvent != null)
            {
                OnDefinitionDownloadFailedEvent();
            }
        }
    }

    public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload)
    {
        foreach (string sheet in definitionsToDownload)
        {
            coroutineStarter.StartCoroutine(Run(sheet));
        }
        if (definitionsToDownload.Length == 0)
        {
            if (OnAllDownloadedEvent != null)
            {
                OnAllDownloadedEvent.Invoke();
            }
            Log.Warning("No definitions to download...");
        }
    }

	public void Tick()
	{
		
	}

	public void Dispose()
	{
		
	}
}
