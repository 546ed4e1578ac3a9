/*
 * Wraps the stat weight definitions; Data is another name for the StatWeights list and reads and
 * writes that same field.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public struct StatWeightsDefData : DefData<StatWeightDefData>
    {
        public List<StatWeightDefData> StatWeights;
        public List<StatWeightDefData> Data { get { return StatWeights; } set { StatWeights = value; } }
    }
}
