/*
 * A filter button that carries a weapon type and shows its selected image while it is on.
 */
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class WeaponsFilterButtonBehaviour : FilterButtonElement
    {
        public WeaponType WeaponType;
        public GameObject SelectedImage;

        public override void RefreshSelected()
        {
            SelectedImage.gameObject.SetActive(IsOn);
        }
    }
}
