/*
 * Tab element that shows its game object while selected and hides it when unselected.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class BlacksmithTabButtonElement : TabButtonElement
    {
        public int Index;

        public override void OnSelect()
        {
            gameObject.SetActive(true);
        }

        public override void OnUnselect()
        {
            gameObject.SetActive(false);
        }
    }
}
