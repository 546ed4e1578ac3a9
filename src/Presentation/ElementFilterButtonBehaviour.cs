/*
 * A filter button tagged with an element type; its selected image is shown or hidden to match the
 * inherited IsOn state.
 */
using DalleMex.Game;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class ElementFilterButtonBehaviour : FilterButtonElement
    {
        public ElementType ElementType;
        public GameObject SelectedImage;

        public override void RefreshSelected()
        {
            SelectedImage.gameObject.SetActive(IsOn);
        }
    }
}
