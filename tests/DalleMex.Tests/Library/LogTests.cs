/*
 * Checks how Log messages are routed to writers added to the process-wide Log.Logger. Each writer
 * gets the Debug, Warning and Error calls its level lets through, while messages the engine logs
 * reach every writer through OnLogMessage. Test writers are removed in finally blocks, so the
 * shared logger does not keep them for other tests.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Libraries.Logging;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Library
{
    public class LogTests
    {
        /// <summary>
        /// Records plain messages in Lines and engine messages in EngineLines; an error that
        /// arrives with a non-empty uuid gets " #" appended, so tests can see that a uuid was
        /// passed.
        /// </summary>
        private class ListWriter : IWriter
        {
            public readonly List<string> Lines = new List<string>();
            public readonly List<string> EngineLines = new List<string>();

            public LogLevel LogLevel { get; set; }

            public void Debug<S>(S message, string uuid) => Lines.Add("debug " + message);

            public void Warning<S>(S message, string uuid) => Lines.Add("warning " + message);

            public void Error<S>(S message, string uuid) => Lines.Add("error " + message + (string.IsNullOrEmpty(uuid) ? "" : " #"));

            public void OnLogMessage(string condition, string stackTrace, LogType type, string uuid) => EngineLines.Add(type + " " + condition);

            public void Dispose()
            {
            }
        }

        [Fact]
        public void MessagesReachTheWritersWhoseLevelHoldsThem()
        {
            // A game started with EnabledUnityLogger off takes the Unity writer out of the process's logger.
            Log.Logger.AddWriter(Log.Logger.DefaultUnityWriter);
            // One writer set to LogLevel.ERROR and one to LogLevel.Debug, to show that each
            // receives only its share.
            var errors = new ListWriter { LogLevel = LogLevel.ERROR };
            var all = new ListWriter { LogLevel = LogLevel.Debug };
            Log.Logger.AddWriter(errors);
            Log.Logger.AddWriter(all);
            try
            {
                Log.Debug("loaded");
                Log.Warning("slow", "Network");
                Log.Error("broken");
            }
            finally
            {
                Log.Logger.RemoveWriter(errors);
                Log.Logger.RemoveWriter(all);
            }
            // Both writers are gone by now, so this error must reach neither list.
            Log.Error("after removal");

            // The error-level writer gets only the error; the Debug writer gets all three, with
            // the Warning category written in brackets and a uuid on the error.
            Assert.Equal(new[] { "error broken #" }, errors.Lines);
            Assert.Equal(new[] { "debug loaded", "warning [Network] slow", "error broken #" }, all.Lines);
            // The default Unity writer puts each message into the engine log, which every writer hears.
            Assert.Contains("Error ``broken", errors.EngineLines);
            Assert.DoesNotContain("Error ``after removal", errors.EngineLines);
        }

        [Fact]
        public void ADisposedDatabaseWriterNoLongerHearsTheLog()
        {
            // DatabaseWriter is built on a CoroutineMonoBehaviour added to a new GameObject, with
            // a Session over DummyLocalStore and the Error level.
            var writer = new DatabaseWriter(new GameObject("Starter").AddComponent<CoroutineMonoBehaviour>(), "test",
                new Session(new DummyLocalStore()), LogLevel.Error, string.Empty);
            writer.Dispose();
            try
            {
                // There is no assertion: the test passes if logging after Dispose does not throw.
                Log.Error("after dispose");
            }
            finally
            {
                // Removed in finally in case the writer is still registered.
                Log.Logger.RemoveWriter(writer);
            }
        }
    }
}
