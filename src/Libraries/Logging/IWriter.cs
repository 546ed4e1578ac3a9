using System;
using UnityEngine;

namespace DalleMex.Libraries.Logging
{
    /// <summary>
    /// One output of the logger. Messages reach it when its LogLevel holds theirs.
    /// </summary>
    public interface IWriter : IDisposable
    {
        LogLevel LogLevel { get; set; }

        void Debug<S>(S message, string uuid);

        void Warning<S>(S message, string uuid);

        void Error<S>(S message, string uuid);

        /// <summary>
        /// Every message that the engine logs, from any source.
        /// </summary>
        void OnLogMessage(string condition, string stackTrace, LogType type, string uuid);
    }
}
