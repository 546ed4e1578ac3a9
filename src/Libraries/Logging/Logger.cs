using System;
using System.Collections.Generic;
using DalleMex.Libraries.Logging.Writers;
using UnityEngine;

namespace DalleMex.Libraries.Logging
{
    /// <summary>
    /// Hands each message, with a new UUID, to the writers whose level holds the message's level,
    /// and every message that the engine logs to all writers. It starts with a UnityWriter.
    /// </summary>
    public class Logger : ILogger
    {
        private readonly List<IWriter> _writers = new List<IWriter>();

        public Logger()
        {
            DefaultUnityWriter = new UnityWriter(LogLevel.Debug);
            AddWriter(DefaultUnityWriter);
            Application.logMessageReceived += OnLogMessageReceived;
        }

        public UnityWriter DefaultUnityWriter { get; }

        public void AddWriter(IWriter writer)
        {
            if (!_writers.Contains(writer))
            {
                _writers.Add(writer);
            }
        }

        public void RemoveWriter<T>(T writer) where T : IWriter
        {
            _writers.Remove(writer);
        }

        public void Debug<T>(T message)
        {
            string uuid = NewUuid();
            foreach (IWriter writer in Writers(LogLevel.Debug))
            {
                writer.Debug(message, uuid);
            }
        }

        public void Debug<T, J>(T message, J channel)
        {
            Debug(WithChannel(message, channel));
        }

        public void Warning<T>(T message)
        {
            string uuid = NewUuid();
            foreach (IWriter writer in Writers(LogLevel.Warning))
            {
                writer.Warning(message, uuid);
            }
        }

        public void Warning<T, J>(T message, J channel)
        {
            Warning(WithChannel(message, channel));
        }

        public void Error<T>(T message)
        {
            string uuid = NewUuid();
            foreach (IWriter writer in Writers(LogLevel.Error))
            {
                writer.Error(message, uuid);
            }
        }

        public void Error<T, J>(T message, J channel)
        {
            Error(WithChannel(message, channel));
        }

        /// <summary>
        /// Ends the writers that were added, as an application that restarts adds its own again;
        /// the default Unity writer stays, so the process keeps logging.
        /// </summary>
        public void Dispose()
        {
            foreach (IWriter writer in _writers.ToArray())
            {
                if (writer != DefaultUnityWriter)
                {
                    writer.Dispose();
                    _writers.Remove(writer);
                }
            }
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            string uuid = NewUuid();
            foreach (IWriter writer in _writers.ToArray())
            {
                writer.OnLogMessage(condition, stackTrace, type, uuid);
            }
        }

        private IEnumerable<IWriter> Writers(LogLevel level)
        {
            // A writer may add or remove writers while it writes.
            return _writers.FindAll(w => (w.LogLevel & level) == level);
        }

        private static string WithChannel<T, J>(T message, J channel)
        {
            return "[" + channel + "] " + message;
        }

        private static string NewUuid()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
