using System;
using UnityEngine;


namespace DalleMex.Libraries.Logging.Writers
{
    /// <summary>
    /// Writes log messages into the Unity Log
    /// </summary>
#pragma warning disable CS0067
    public class UnityWriter : IWriter, IDisposable
#pragma warning restore CS0067
    {
        /// <summary>
        /// <para>Creates a UnityWriter instance.</para>
        /// </summary>
        /// <param name="logLevel">The level of logging for the writer. <br/> </param>
        public UnityWriter(LogLevel logLevel)
        {
            LogLevel = logLevel;
        }

        /// <summary>
        /// <para>The level of logging for the writer.</para>
        /// </summary>
        /// <value>
        /// The level of logging for the writer. <br/> </value>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// <para>Logs a debug message using Debug.Log of Unity.</para>
        /// </summary>
        /// <typeparam name='S'>The message type of the parametr.</typeparam>
        /// <param name="message">message</param>
        /// <param name="uuid">uuid</param>
        public void Debug<S>(S message, string uuid)
        {
            // LogLevel and uuid are not read here, so every call reaches the console. Debug(42,
            // id) writes "``42", and a null message writes just "``".
            UnityEngine.Debug.Log("``" + message);
        }

        /// <summary>
        /// <para>Logs a warning message using Debug.LogWarning of Unity.</para>
        /// </summary>
        /// <typeparam name='S'>The message type of the parametr.</typeparam>
        /// <param name="message">message</param>
        /// <param name="uuid">uuid</param>
        public void Warning<S>(S message, string uuid)
        {
            UnityEngine.Debug.LogWarning("``" + message);
        }

        /// <summary>
        /// <para>Logs an error message using Debug.LogError of Unity.</para>
        /// </summary>
        /// <typeparam name='S'>The message type of the parameter.</typeparam>
        /// <param name="message">message</param>
        /// <param name="uuid">uuid</param>
        public void Error<S>(S message, string uuid)
        {
            UnityEngine.Debug.LogError("``" + message);
        }

        /// <summary>
        /// Unity log callbacks routed here are ignored.
        /// </summary>
        public void OnLogMessage(string condition, string stackTrace, LogType type, string uuid)
        {
        }
        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
