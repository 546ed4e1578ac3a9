/*
 * Shows the visual of a dragged item above other UI by adding a Canvas with override sorting at
 * order 1000. Hide removes that Canvas again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class DraggableContainer : Behaviour
    {
        public virtual void Hide()
        {
            gameObject.SetActive(false);
            Destroy(GetComponent<Canvas>());
        }

        public virtual void Show(object content)
        {
            // An active container already has its Canvas, so a second one is not added.
            if (gameObject.activeSelf)
            {
                return;
            }
            
            gameObject.SetActive(true);
            Canvas canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1000;
        }
    }
}
