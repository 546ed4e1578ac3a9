/*
 * Tab button that shows its SelectedPanel while selected and hides it when unselected.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class HeroTabButtonElement : TabButtonElement
    {
        public GameObject SelectedPanel;

        public override void OnSelect()
        {
            SelectedPanel.gameObject.SetActive(true);
        }

        public override void OnUnselect()
        {
            SelectedPanel.gameObject.SetActive(false);
        }
    }
}
