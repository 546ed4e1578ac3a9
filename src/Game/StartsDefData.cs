/*
 * Wraps the start definitions; Data reads and writes the same list as the Start field.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public struct StartsDefData : DefData<StartDefData>
    {
        public List<StartDefData> Start;
        public List<StartDefData> Data { get { return Start; } set { Start = value; } }
    }
}
