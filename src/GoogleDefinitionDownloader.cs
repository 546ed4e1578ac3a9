/*
 * Fetches each definition sheet as text from a Google web service over HTTP and passes it on
 * through the downloader events. DownloadAll starts one Run coroutine per sheet. Each Run
 * registers its sheet as pending, builds the request from the settings and polls it every frame
 * against MaxWaitTimeGoogle. It then rejects error responses, the wrong-password reply and bodies
 * not starting with {" before marking the sheet done and handing over the text. Failures go
 * through UpdateStatus, and _downloadFinished and _retryCountLeft are shared by all sheets.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using UnityEngine;
using UnityEngine.Networking;
using System.Diagnostics;

public class GoogleDefinitionDownloader : IDefinitionDownloader
{
    DalleMex.GameSettings.GameSettings _settings;
    /// <summary>
    /// Counts down from _maxRetryCount across all sheets and every Run. Within this class, only the
    /// constructor sets it.
    /// </summary>
    int _retryCountLeft;
	private int _maxRetryCount = 100;

    Dictionary<string, bool> _downloadFinished = new Dictionary<string, bool>();

    public GoogleDefinitionDownloader(DalleMex.GameSettings.GameSettings settings)
    {
        _settings = settings;
        _retryCountLeft = _maxRetryCount;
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

		string link = _settings.ServiceGoogle + "?ssid=" + _settings.SpreadSheetGoogle + "&sheet=" + sheetToDownload + "&pass=" + _settings.PasswordGoogle + "&action=GetData";
		var www = new WWW(link);

        // Times only the wait for the response, which the limit check below compares with
        // MaxWaitTimeGoogle in seconds.
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Reset();
        stopwatch.Start();
		
        while (!www.isDone)
        {
            // With MaxWaitTimeGoogle at 30, a request still pending after 30 seconds is reported
            // as failed and the coroutine stops, leaving the sheet pending.
            if (stopwatch.Elapsed.TotalSeconds >= _settings.MaxWaitTimeGoogle)
            {
                UpdateStatus(sheetToDownload, "[GoogleOnlineLoader] Max wait time reached, connection aborted, path: " + www.url);
                yield break;
            }

            UpdateStatus(sheetToDownload);
            yield return null;
        }

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            UpdateStatus(sheetToDownload, "[GoogleOnlineLoader] Error Connection error after: " + stopwatch.Elapsed + ", seconds: " + www.error + ", path: " + www.url);
            yield break;
        }
        // Matches the whole body exactly, including the quote characters around the message.
        if (www.text == "\"Incorrect Password.\"")
        {
            UpdateStatus(sheetToDownload, "[GoogleOnlineLoader] Error Connection error: Incorrect Password.");
            yield break;
        }
        // Any other body that does not look like a JSON object is retried by nesting Run. Once the
        // shared budget runs out, the failure event fires and the sheet ends without being marked
        // done.
        if (www.isDone && !www.text.StartsWith("{\""))
        {
            Log.Warning("Failed to download: " + sheetToDownload + " retrying");
            // With the budget at 100, the first bad body leaves 99 and retries. The hundredth bad
            // body on any sheet leaves 0 and reports failure, so at most 99 retries happen in
            // total.
            _retryCountLeft--;
            if (_retryCountLeft > 0)
            {
                // Yielding the nested enumerator runs the retry inside this coroutine. The retry
                // resets the sheet's entry to false and sends a fresh request.
                yield return Run(sheetToDownload);
            }
            else
            {
                UpdateStatus(sheetToDownload, "[GoogleOnlineLoader] Error Retry limit reached, path: " + www.url);
            }
            yield break;
        }

        UpdateStatus(sheetToDownload);

        stopwatch.Stop();

        _downloadFinished[sheetToDownload] = true;

        if (OnDownloadedEvent != null)
        {
            OnDownloadedEvent.Invoke(sheetToDownload, www.text);
        }

        UpdateStatus(string.Empty);

        // Only sheets whose Run has begun are in the dictionary. The event therefore waits for
        // every sheet registered so far, not for the list given to DownloadAll.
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

    /// <summary>
    /// Only the call with an error message has an effect: it logs the message and raises the
    /// failure event, which carries no sheet name.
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

    public void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload)
    {
        foreach (string sheet in definitionsToDownload)
        {
            coroutineStarter.StartCoroutine(Run(sheet));
        }
        // An empty list starts no coroutine, so the all-done event is raised here directly.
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
