/*
 * Keeps a bounded in-memory trail of method names for debugging and renders it as text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Debug log of method calls.
    /// </summary>
    public class MethodLog
    {
        /// <summary>
        /// The buffer holds at most this many entries; when it is full, the oldest entry is dropped
        /// before adding.
        /// </summary>
        private const int MaxBufferSize = 2048;
        private string _lastLog;

        private readonly List<string> _logs = new List<string>(MaxBufferSize);
        private int _lastCount = 1;

        public void LogMethod(string log)
        {
            if (_logs.Count == MaxBufferSize)
            {
                _logs.RemoveAt(0);
            }

            string logAppend = log;
            // Consecutive equal calls collapse into one entry with a running count: logging Foo
            // three times in a row leaves a single entry, Foo 3.
            if (_lastLog == log)
            {
                _logs.RemoveAt(_logs.Count - 1);
                _lastCount++;
                logAppend = log + " " + _lastCount;
            }
            else
            {
                _lastCount = 1;
            }
            
            _logs.Add(logAppend);
            _lastLog = log;
        }

        public string GetMethodLog()
        {
            string fullString = string.Empty;
            // Entries are listed newest first and numbered from 1, one per line.
            for (int i = _logs.Count -1; i >= 0; i--)
            {
                fullString += string.Format("{0}: {1} {2}", (_logs.Count - i), _logs[i], System.Environment.NewLine);
            }

            return fullString;
        }
    }
}
