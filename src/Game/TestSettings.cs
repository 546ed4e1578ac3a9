/*
 * Describes TestSettings.json: the simulation time scale and the ids of the tests to run.
 */
using System;

namespace DalleMex.Game
{
    public class TestSettings
    {
        public float TimeScale;
        public String[] TestsToRun;
    }
}
