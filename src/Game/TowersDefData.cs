/*
 * Wraps the tower definitions; Data reads and writes the Tower list. Unlike the other definition
 * wrappers shown, it is a class.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [System.Serializable]
    public class TowersDefData : DefData<TowerDefData>
    {
        public List<TowerDefData> Tower;
        public List<TowerDefData> Data { get { return Tower; } set { Tower = value; } }
    }
}
