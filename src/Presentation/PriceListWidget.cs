using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A row of prices, one PriceBehaviour each; entries beyond the prices are hidden.
    /// </summary>
    public class PriceListWidget : Behaviour
    {
        public PriceBehaviour[] Prices;

        /// <summary>
        /// A null list hides every entry.
        /// </summary>
        public void DrawPrice(List<Price> prices)
        {
            int count = prices == null ? 0 : prices.Count;

            for (int i = 0; i < Prices.Length; i++)
            {
                bool used = i < count;
                Prices[i].gameObject.SetActive(used);

                if (used)
                {
                    Prices[i].Draw(prices[i], 1);
                }
            }
        }
    }
}
