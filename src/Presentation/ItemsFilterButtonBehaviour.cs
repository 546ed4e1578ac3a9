/*
 * A filter button tied to one ItemType, whose selected marker follows IsOn.
 */
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ItemsFilterButtonBehaviour : FilterButtonElement
    {
        public ItemType ItemType;
        public GameObject SelectedImage;

        public override void RefreshSelected()
        {
            SelectedImage.gameObject.SetActive(IsOn);
        }
    }
}
