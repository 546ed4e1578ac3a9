using DalleMex.Game;
using TMPro;
using UnityEngine.UI;
using Utils;

namespace DalleMex.Presentation
{
    /// <summary>
    /// One price: the currency icon and the amount, multiplied by a count.
    /// </summary>
    public class PriceBehaviour : Behaviour
    {
        public Image Icon;
        public TextMeshProUGUI Amount;

        public void Draw(Price price, int count)
        {
            Amount.text = (price.Amount * count).ToFormattedString();

            // Only currency prices have an icon; other kinds show their amount alone.
            if (price.Type == PriceType.Currencies)
            {
                CurrencyDefData definition = DefinitionsModel.CurrencyDefModel.GetDefinition(price.Id, false);
                Icon.sprite = AssetModel.GetSpriteBlocking(definition.icon);
            }
        }
    }
}
