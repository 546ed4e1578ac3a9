using System.Collections.Generic;
using DalleMex.Game;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A text button that also shows the price of its action.
    /// </summary>
    public class PriceButtonElement : TextButtonElement
    {
        public PriceListWidget PriceListBehaviour;

        public void DrawPrice(Price price)
        {
            PriceListBehaviour.gameObject.SetActive(true);
            PriceListBehaviour.DrawPrice(new List<Price> { price });
        }

        public void HidePrice()
        {
            PriceListBehaviour.gameObject.SetActive(false);
        }
    }
}
