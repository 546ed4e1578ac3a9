/*
 * Headquarters tab bar whose second slot holds either the guild creation tab or the own-guild tab.
 * Activating the parent hides every variant. ShowMyGuild and ShowCreateGuild each put one
 * variant's active button and tab at index 1, hide the other variant's buttons, then select the
 * given tab.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
public class HeadquartersTabsBehaviour : TabsElement
{
    public ExtendedTabButtonElement CreateActiveButton;
    public ExtendedTabButtonElement CreateUnactiveButton;
    public ExtendedTabButtonElement MyGuildActiveButton;
    public ExtendedTabButtonElement MyGuildUnactiveButton;
    public TabBehaviour CreateTab;
    public TabBehaviour MyGuildTab;

    public override void OnActivateParent()
    {
        base.OnActivateParent();
        CreateActiveButton.gameObject.SetActive(false);
        CreateUnactiveButton.gameObject.SetActive(false);
        MyGuildActiveButton.gameObject.SetActive(false);
        MyGuildUnactiveButton.gameObject.SetActive(false);
        CreateTab.gameObject.SetActive(false);
        MyGuildTab.gameObject.SetActive(false);
    }

    public void ShowMyGuild(int tab)
    {
        // The old entry at index 1 is unselected and hidden first, since after the swap it can no
        // longer be reached through the arrays; Buttons and Tabs need at least two entries.
        Buttons[1].OnUnselect();
        Tabs[1].Hide();
        Buttons[1] = MyGuildActiveButton;
        Tabs[1] = MyGuildTab;
        CreateActiveButton.gameObject.SetActive(false);
        CreateUnactiveButton.gameObject.SetActive(false);
        OnTabClicked(tab);
    }
    
    public void ShowCreateGuild(int tab)
    {
        Buttons[1].OnUnselect();
        Tabs[1].Hide();
        Buttons[1] = CreateActiveButton;
        Tabs[1]  = CreateTab;
        MyGuildActiveButton.gameObject.SetActive(false);
        MyGuildUnactiveButton.gameObject.SetActive(false);
        OnTabClicked(tab);
    }
}
}
