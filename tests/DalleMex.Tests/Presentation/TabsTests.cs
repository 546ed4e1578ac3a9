/*
 * Tests TabsElement switching with bare GameObjects and no presentation context. Tabs and buttons
 * are built under one root, OnTabClicked is called directly, and each tab's IsActive and
 * activeSelf are checked along with each button's selected panel.
 */
using DalleMex.Common;
using DalleMex.Presentation;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class TabsTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so the null context is injected before every
        /// test.
        /// </summary>
        public TabsTests()
        {
            // No presentation context: behaviours get OnGameContextReady as soon as they awake.
            PixelUnityBehavior<PresentationContext>.Inject(null);
        }

        private static T AddTab<T>(Transform parent, string name) where T : TabBehaviour
        {
            // AddComponent wakes the tab on an active GameObject at once, which is why the null
            // context must already be injected.
            var tab = new GameObject(name).AddComponent<T>();
            tab.transform.SetParent(parent);
            return tab;
        }

        /// <summary>
        /// A tab button that is never awoken, so it needs no context; only its selected panel is
        /// looked at.
        /// </summary>
        private static HeroTabButtonElement AddButton(Transform parent, string name)
        {
            var go = new GameObject(name);
            // The GameObject is deactivated before the component is added, so the button never
            // awakes. Its SelectedPanel is a fresh, active GameObject that the tabs element
            // switches.
            go.SetActive(false);
            go.transform.SetParent(parent);
            var button = go.AddComponent<HeroTabButtonElement>();
            button.SelectedPanel = new GameObject(name + "Selected");
            return button;
        }

        [Fact]
        public void ClickingATabShowsOnlyThatTabAndSelectsOnlyItsButton()
        {
            var root = new GameObject("Tabs");
            var tabsElement = root.AddComponent<TabsElement>();
            // A plain screen behaviour serves as the tabs' parent through SetParent; the second
            // test does without one.
            var parent = new GameObject("Screen").AddComponent<DalleMex.Presentation.Behaviour>();
            tabsElement.Tabs = new TabBehaviour[]
            {
                AddTab<LeaderboardsTabBehaviour>(root.transform, "Leaderboards"),
                AddTab<HeadquartersTabBehaviour>(root.transform, "Headquarters"),
                AddTab<CollectionsTabBehaviour>(root.transform, "Collections")
            };
            tabsElement.Buttons = new TabButtonElement[]
            {
                AddButton(root.transform, "Button0"),
                AddButton(root.transform, "Button1"),
                AddButton(root.transform, "Button2")
            };
            tabsElement.SetParent(parent);

            // Clicking index 1 must activate Headquarters and its button's panel and turn off the
            // other two of each; the loop checks all three positions.
            tabsElement.OnTabClicked(1);

            for (int i = 0; i < 3; i++)
            {
                bool current = i == 1;
                Assert.Equal(current, tabsElement.Tabs[i].IsActive);
                Assert.Equal(current, tabsElement.Tabs[i].gameObject.activeSelf);
                Assert.Equal(current, ((HeroTabButtonElement) tabsElement.Buttons[i]).SelectedPanel.activeSelf);
            }

            // A second click moves the selection from 1 to 2, and the asserts check that the
            // previous tab and panel were turned off.
            tabsElement.OnTabClicked(2);

            Assert.False(tabsElement.Tabs[1].IsActive);
            Assert.True(tabsElement.Tabs[2].IsActive);
            Assert.False(((HeroTabButtonElement) tabsElement.Buttons[1]).SelectedPanel.activeSelf);
            Assert.True(((HeroTabButtonElement) tabsElement.Buttons[2]).SelectedPanel.activeSelf);
        }

        [Fact]
        public void AnIdPastTheButtonsStillSwitchesThePagesAndHidesThemAll()
        {
            var root = new GameObject("Tabs");
            var tabsElement = root.AddComponent<TabsElement>();
            tabsElement.Tabs = new TabBehaviour[]
            {
                AddTab<HeadquartersTabBehaviour>(root.transform, "First"),
                AddTab<HeadquartersTabBehaviour>(root.transform, "Second")
            };
            // With no buttons at all, ids 0 and 5 both fall past the buttons. Id 5 is also past
            // both tabs, and afterwards neither tab may be active.
            tabsElement.Buttons = new TabButtonElement[0];

            tabsElement.OnTabClicked(0);
            tabsElement.OnTabClicked(5);

            Assert.False(tabsElement.Tabs[0].IsActive);
            Assert.False(tabsElement.Tabs[1].IsActive);
        }
    }
}
