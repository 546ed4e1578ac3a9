using System;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Platform sign-in. Start begins a login whose outcome arrives as one GoogleLoginProcessedEvent.
    /// </summary>
    public interface IGooglePlayGamesModel : IDisposable
    {
        void Start();
    }
}
