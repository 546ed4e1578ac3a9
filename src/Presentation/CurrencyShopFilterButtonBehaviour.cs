/*
 * Filter button tied to one shop tab. RefreshSelected shows its highlight image exactly when IsOn
 * is set, which CurrencyShopBehaviour.Show syncs.
 */
using DalleMex.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class CurrencyShopFilterButtonBehaviour : FilterButtonElement
    {
        public CurrencyShop OffersShop;
        public GameObject SelectedImage;

        public override void RefreshSelected()
        {
            SelectedImage.gameObject.SetActive(IsOn);
        }
    }
}
