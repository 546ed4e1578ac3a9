/*
 * Loads one definition sheet per Run call from a JSON file on disk and reports it through the
 * downloader events. Run marks the sheet pending in _downloadFinished and yields one frame. It
 * then reads the whole file synchronously, marks the sheet done and hands its text to
 * OnDownloadedEvent. It fires OnAllDownloadedEvent once every sheet that Run has seen is done.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;
using UnityEngine.Networking;
using System.Diagnostics;
using System.IO;

public class FileDefinitionDownloader : IDefinitionDownloader
{
	private string _path;

	/// <summary>
	/// Holds one entry per sheet name passed to Run. Running a sheet again resets its entry to
	/// false, and the all-done check reads every value.
	/// </summary>
	Dictionary<string, bool> _downloadFinished = new Dictionary<string, bool>();

	public FileDefinitionDownloader(string path)
	{
		_path = path;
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

		        yield return null;

				// The path is built by plain concatenation, so _path needs its own trailing
				// separator: _path "Defs/" with sheet "Items" gives "Defs/Items.json".
				string path = _path + sheetToDownload + ".json";

		         // ReadAllText throws if the file cannot be read, and nothing here catches it, so
		         // the coroutine ends before the sheet is marked done.
		         string text = File.ReadAllText(path);
				
		        UpdateStatus(sheetToDownload);

		        stopwatch.Stop();

		        _downloadFinished[sheetToDownload] = true;

		        if (OnDownloadedEvent != null)
		        {
		            OnDownloadedEvent.Invoke(sheetToDownload, text);
		        }

		        UpdateStatus(string.Empty);

		        bool allDownloaded = true;
		        foreach (bool finished in _downloadFinished.Values)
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

	public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload)
	{

	}

	/// <summary>
	/// Logs and raises the failure event only when an error message is given. The calls that pass
	/// just a sheet name do nothing.
	/// </summary>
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

	public void Tick()
	{
		
	}

	public void Dispose()
	{
		
	}
}
