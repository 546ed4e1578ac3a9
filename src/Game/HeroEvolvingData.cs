using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Evolving a hero to stars: it costs currency_amount of currency_id, plus duplicates copies
    /// of the same hero and amount other heroes of source_stars stars (of the same element when
    /// same_element is set).
    /// </summary>
    [Serializable]
    public class HeroEvolvingData : Definition, IDefItem
    {
        public int id;
        public int stars;
        public int duplicates;
        public int amount;
        public int source_stars;
        public bool same_element;
        public string currency_id;
        public long currency_amount;

        public string Id => id.ToString();
        public int DefId => id;
        public void Parse(){}
    }
}
