/*
 * Serializable class table of hero rows. Data reads and writes the same Heroes list.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class HeroesDefData : DefData<HeroDefData>
    {
        public List<HeroDefData> Heroes;

        public List<HeroDefData> Data
        {
            get { return Heroes; }
            set { Heroes = value; }
        }
    }
}
