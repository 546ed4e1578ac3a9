/*
 * Serializable hero advancing row holding a level cap, a coefficient, a star requirement and two
 * currency costs. Its id serves as both Id and DefId.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class HeroAdvancingData : Definition, IDefItem
    {
        public int id;
        public int max_level;
        public float advance_coef;
        public int stars_requirement;
        public string currency_1;
        public int currency_1_cost;
        public string currency_2;
        public int currency_2_cost;

        public string Id => id.ToString();
        public int DefId => id;
        public void Parse(){}
    }
}
