/*
 * Sends log output to a backend URL. The writer registers itself with the global logger when
 * constructed. For each Debug, Warning or Error message whose flag is set in LogLevel, and for
 * each Unity error or exception log, it starts a coroutine that turns a LogData record into JSON
 * and posts it as ASCII bytes. Dispose unregisters the writer and drops its coroutine starter.
 */
using System.Collections;
using System.Text;
using DalleMex.Libraries.Logging;
using UnityEngine;
using System;
using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// The field names become the JSON keys written by JsonUtility, so renaming one changes the
    /// payload the backend receives.
    /// </summary>
    [System.Serializable]
    public class LogData
    {
        public string level;
        public string message;
        public string pid;
        public string platform;
        public string version;
        public string client_time;
        public string[] trace_stack;
    }

    public class DatabaseWriter : Libraries.Logging.IWriter, IDisposable
    {
        #region Constructors

        public DatabaseWriter(ICoroutineStarter coroutineStarter, string platform, Session session, LogLevel logLevel, string apiUrl)
        {
            LogLevel = logLevel;
            _platform = platform;
            _coroutineStarter = coroutineStarter;
            _apiUrl = apiUrl;
            _session = session;
            // Because registration happens in the constructor, messages start arriving as soon as
            // the object exists, and Dispose is the matching undo.
            Log.Logger.AddWriter(this);
        }

        #endregion

        public void OnLogMessage(string condition, string stackTrace, LogType type, string uuid)
        {
            // Unity error and exception logs share the Error flag as their gate, and all other
            // LogType values are ignored.
            if ((LogLevel & LogLevel.Error) != LogLevel.Error)
            {
                return;
            }
            if (type == LogType.Error || type == LogType.Exception)
            {
                _coroutineStarter.StartCoroutine(Send(condition, LogLevel.Error, stackTrace));
            }
        }

        private IEnumerator Send(string message, LogLevel logLevel, string stackTrace = null)
        {
            // client_time is UTC ticks (100-nanosecond units) as a decimal string. trace_stack
            // always holds exactly one element, which is null on the IWriter paths because they
            // pass no stack trace.
            var jsonData = JsonUtility.ToJson(new LogData
            {
                level = logLevel.ToString(),
                message = message,
                pid = _session.playerId.ToString(),
                platform = _platform,
                version = Application.version,
                client_time = DateTime.UtcNow.Ticks.ToString(),
                trace_stack = new string[] {stackTrace}
            });

            // ASCII encoding replaces any non-ASCII character in the message with '?'.
            var rawData = System.Text.Encoding.ASCII.GetBytes(jsonData.ToCharArray());
            var request = new WWW(_apiUrl, rawData);
            // The coroutine ends once the request completes, and the response is not inspected.
            yield return request;
        }

        #region Fields

        private readonly string _apiUrl;
        private readonly string _platform;
        private readonly Session _session;

        #endregion

        #region IWriter implementation

        /// <summary>
        /// Takes the appropriate action when logger flushes a log message.
        /// <param name="message">Message to log</param>
        /// </summary>
        public void Debug<S>(S message, string uuid)
        {
            // LogLevel is a flag set, so Debug output is sent whenever the Debug bit is present,
            // whatever other bits are set.
            var sendToBackend = (LogLevel & LogLevel.Debug) != 0;
            if (sendToBackend)
            {
                _coroutineStarter.StartCoroutine(Send(message.ToString(), DalleMex.Libraries.Logging.LogLevel.Debug));
            }
        }

        /// <summary>
        /// Takes the appropriate action when logger flushes a log message.
        /// <param name="message">Message to log</param>
        /// </summary>
        public void Warning<S>(S message, string uuid)
        {
            var sendToBackend = (LogLevel & LogLevel.Warning) != 0;
            if (sendToBackend)
            {
                _coroutineStarter.StartCoroutine(Send(message.ToString(), DalleMex.Libraries.Logging.LogLevel.Warning));
            }
        }

        /// <summary>
        /// Takes the appropriate action when logger flushes a log message.
        /// <param name="message">Message to log</param>
        /// </summary>
        public void Error<S>(S message, string uuid)
        {
            // Error messages are sent only when the Error flag is set.
            if ((LogLevel & LogLevel.Error) != LogLevel.Error)
            {
                return;
            }
            var sendToBackend = (LogLevel & LogLevel.Error) != 0;
            if (sendToBackend)
            {
                _coroutineStarter.StartCoroutine(Send(message.ToString(), DalleMex.Libraries.Logging.LogLevel.Error));
            }
        }

        public void Dispose()
        {
            // Leaves the logger first, so no later log call reaches the null starter.
            Log.Logger.RemoveWriter(this);
            _coroutineStarter = null;
        }
        public DalleMex.Libraries.Logging.LogLevel LogLevel { get; set; }

        #endregion

        private ICoroutineStarter _coroutineStarter;

    }
}
