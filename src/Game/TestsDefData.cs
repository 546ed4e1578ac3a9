/*
 * Wraps the list of test definitions. The Data property reads and writes the Test field directly.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public struct TestsDefData : DefData<TestDefData>
    {
        public List<TestDefData> Test;

        public List<TestDefData> Data
        {
            get { return Test; }
            set { Test = value; }
        }
    }
}
