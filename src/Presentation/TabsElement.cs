/*
 * Switches tab panels. A click unselects every button, selects the clicked one, and shows only the
 * tab at the same index while hiding the others. Parent lifecycle calls are forwarded to each tab
 * in array order.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class TabsElement : MonoBehaviour
    {
        public void OnTabClicked(ExtendedTabButtonElement button)
        {
            OnTabClicked(button.Index);
        }

        public void OnTabClicked(int tabId)
        {
            // Buttons are updated only when the array exists and the index falls within it. The
            // tabs below are switched either way.
            if (Buttons != null && tabId < Buttons.Length)
            {
                for (int i = 0; i < Buttons.Length; ++i)
                {
                    TabButtonElement tabButtonElement = Buttons[i];
                    tabButtonElement.OnUnselect();
                }
                // Unselecting all buttons first leaves exactly one selected, even if a different
                // one was selected before.
                Buttons[tabId].OnSelect();
            }

            currentTab = tabId;
            // Example: with three tabs and tabId 1, Tabs[1] is shown and Tabs[0] and Tabs[2] are
            // hidden.
            for (int j = 0; j < Tabs.Length; j++)
            {
                if (j == currentTab)
                {
                    Tabs[j].Show();
                }
                else
                {
                    Tabs[j].Hide();
                }
            }
        }

        public void SetParent(Behaviour parent)
        {
            foreach (TabBehaviour tab in Tabs)
            {
                tab.SetParent(parent);
            }
        }

        public virtual void OnActivateParent()
        {
            foreach (TabBehaviour tab in Tabs)
            {
                tab.OnActivateParent();
            }
        }

        public void OnDeactivateParent()
        {
            foreach (TabBehaviour tab in Tabs)
            {
                tab.OnDeactivateParent();
            }
        }

        public void OnDeactivateParentCompleted()
        {
            foreach (TabBehaviour tab in Tabs)
            {
                tab.OnDeactivateParentCompleted();
            }
        }

        public void OnActivateParentCompleted()
        {
            foreach (TabBehaviour tab in Tabs)
            {
                tab.OnActivateParentCompleted();
            }
        }

        public TabButtonElement[] Buttons;
        public TabBehaviour[] Tabs;
        
        private int currentTab;
    }
}
