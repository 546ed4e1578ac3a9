/*
 * Tests DelayedCall by stepping the runtime clock by hand, one 1/30 s frame at a time, and
 * checking when queued actions run and what happens when one of them throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class DelayedCallTests
    {
        [Fact]
        public void TheActionFiresOnceTheClockPassesItsDelay()
        {
            int calls = 0;
            // The delay is 0.5 s, which is 15 frames at 1/30 s. The action must not have fired
            // after 12 frames (0.4 s) and must have fired exactly once by frame 18 (0.6 s).
            DelayedCall.To(() => calls++, 0.5f);

            for (int frame = 0; frame < 12; frame++)
            {
                Runtime.Step(1f / 30f);
            }
            // The count is captured between the two loops, so it records the state at 0.4 s.
            int beforeDelay = calls;
            for (int frame = 0; frame < 6; frame++)
            {
                Runtime.Step(1f / 30f);
            }

            Assert.Equal(0, beforeDelay);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void AnExceptionInTheActionIsLoggedAndTheFramesGoOn()
        {
            var exceptions = new List<string>();
            Application.LogCallback onLog = (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(condition);
                }
            };
            int calls = 0;
            // The throwing action is due at 0.1 s (frame 3) and the counting one at 0.2 s (frame
            // 6). The second must still run, so the exception is logged rather than stopping the
            // frames.
            DelayedCall.To(() => throw new InvalidOperationException("bad input"), 0.1f);
            DelayedCall.To(() => calls++, 0.2f);

            // The handler is added to a static event and removed in finally, so a failing step
            // leaves no handler behind for later tests.
            Application.logMessageReceived += onLog;
            try
            {
                for (int frame = 0; frame < 12; frame++)
                {
                    Runtime.Step(1f / 30f);
                }
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            // The logged condition combines the exception's type name and its message.
            Assert.Equal(new[] { "InvalidOperationException: bad input" }, exceptions);
            Assert.Equal(1, calls);
        }
    }
}
