using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Names the definition sheets that the preloader must download.
    /// </summary>
    public struct DefinitionsToLoadEvent : IEvent
    {
        public string[] DefinitionsToDownload;
    }
}
