using System;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// A source of definition sheets. Each sheet arrives through OnDownloadedEvent as its sheet id
    /// and JSON text; OnAllDownloadedEvent follows once every requested sheet is in.
    /// </summary>
    public interface IDefinitionDownloader : IDisposable
    {
        event OnDefinitionDownloadedDelegate OnDownloadedEvent;
        event OnAllDefinitionsDownloadedDelegate OnAllDownloadedEvent;
        event OnDefinitionDownloadFailedDelegate OnDefinitionDownloadFailedEvent;

        void DownloadAll(ICoroutineStarter coroutineStarter, string[] definitionsToDownload);

        void Tick();
    }
}
